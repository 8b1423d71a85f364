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
		/// count 개가 될 때까지 기본값을 더합니다.
		/// </summary>
		public static void Fill<T>(this List<T> list, int count)
		{
			while (list.Count < count)
			{
				list.Add(default(T));
			}
		}
	}
}
