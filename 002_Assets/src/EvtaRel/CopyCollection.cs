/*
 * Extension methods that build new collections from old ones. The Clone overloads pass every
 * element, or every dictionary value, through CloneItem, while Copy puts the same values into a
 * new Dictionary. Each method returns null for a null source.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace EvtaRel
{
	/// <summary>
	/// 컬렉션 복제. Clone 은 ICloneable 원소를 하나씩 복제하고, Copy 는 원소를 그대로 옮겨 담는다.
	/// </summary>
	public static class CopyCollection
	{
		public static List<T> Clone<T>(this List<T> list)
		{
			if (list == null)
			{
				return null;
			}
			return list.Select(CloneItem).ToList();
		}

		public static Queue<T> Clone<T>(this Queue<T> queue)
		{
			if (queue == null)
			{
				return null;
			}
			return new Queue<T>(queue.Select(CloneItem));
		}

		public static Dictionary<TKey, TValue> Clone<TKey, TValue>(this Dictionary<TKey, TValue> dictionary)
		{
			if (dictionary == null)
			{
				return null;
			}
			return dictionary.ToDictionary(pair => pair.Key, pair => CloneItem(pair.Value));
		}

		public static Dictionary<TKey, TValue> Copy<TKey, TValue>(this Dictionary<TKey, TValue> dictionary)
		{
			if (dictionary == null)
			{
				return null;
			}
			return new Dictionary<TKey, TValue>(dictionary);
		}

		private static T CloneItem<T>(T item)
		{
			// Value types and objects that do not implement ICloneable fail the as cast and are
			// returned unchanged. A null item also stays null.
			var cloneable = item as ICloneable;
			return cloneable != null ? (T)cloneable.Clone() : item;
		}
	}
}
