using System.Collections.Generic;

namespace Melvezo
{
	public static class ListExtMethod
	{
		public static T LastElement<T>(this List<T> list)
		{
			return list[list.Count - 1];
		}

		/// <summary>
		/// 마지막 요소를 빼서 돌려줍니다.
		/// </summary>
		public static T RemoveLast<T>(this List<T> list)
		{
			int last = list.Count - 1;
			T item = list[last];
			list.RemoveAt(last);
			return item;
		}

		/// <summary>
		/// match 에 맞는 첫 요소를 뺍니다. 뺐으면 true.
		/// </summary>
		public static bool Remove<T>(this List<T> list, System.Predicate<T> match)
		{
			int index = list.FindIndex(match);
			if (index < 0)
			{
				return false;
			}
			list.RemoveAt(index);
			return true;
		}

		/// <summary>
		/// index 자리에 끼워 넣습니다. index 가 음수면 맨 뒤에 더합니다.
		/// </summary>
		public static void InsertOrAdd<T>(this List<T> list, int index, T item)
		{
			if (index < 0)
			{
				list.Add(item);
			}
			else
			{
				list.Insert(index, item);
			}
		}

		/// <summary>
		/// count 개가 될 때까지 기본값을 더합니다.
		/// </summary>
		public static void Fill<T>(this List<T> list, int count)
		{
			while (list.Count < count)
			{
				list.Add(default(T));
			}
		}

		/// <summary>
		/// index 자리에 마지막 요소를 옮겨 놓고 마지막을 지웁니다 (순서는 바뀝니다).
		/// </summary>
		public static void SwitchingRemoveAt<T>(this List<T> list, int index)
		{
			int last = list.Count - 1;
			list[index] = list[last];
			list.RemoveAt(last);
		}

		/// <summary>
		/// match(요소, key) 가 참인 첫 요소, 없으면 기본값.
		/// </summary>
		public static T FindByKey<T, K>(this List<T> list, System.Func<T, K, bool> match, K key)
		{
			foreach (T item in list)
			{
				if (match(item, key))
				{
					return item;
				}
			}
			return default(T);
		}

		/// <summary>
		/// oldItem 자리에 newItem 을 넣습니다. 바꿨으면 true.
		/// </summary>
		public static bool Replace<T>(this List<T> list, T oldItem, T newItem)
		{
			int index = list.IndexOf(oldItem);
			if (index < 0)
			{
				return false;
			}
			list[index] = newItem;
			return true;
		}
	}
}
