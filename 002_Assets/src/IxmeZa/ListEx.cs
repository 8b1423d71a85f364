/*
 * Two List<T> helpers: a null-skipping Add that reports whether it added, and an in-place random
 * shuffle.
 */
namespace IxmeZa
{
	using System;
	using System.Collections.Generic;

	public static class ListEx
	{
		public static bool AddIfNotNull<T>(this List<T> list, T obj)
		{
			if (obj == null)
			{
				return false;
			}

			list.Add(obj);
			return true;
		}

		public static void Shuffle<T>(this List<T> list)
		{
			Random random = new Random();
			List<T> shuffled = new List<T>();
			// Draining into a temporary list and appending back reorders the same list instance.
			while (list.Count != 0)
			{
				int index = random.Next(0, list.Count);
				shuffled.Add(list[index]);
				list.RemoveAt(index);
			}

			list.AddRange(shuffled);
		}
	}
}
