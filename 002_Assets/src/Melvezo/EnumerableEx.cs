using System.Collections;
using System.Collections.Generic;

namespace Melvezo
{
	public static class EnumerableEx
	{
		/// <summary>
		/// T 로 캐스팅되는 것만 골라냅니다.
		/// </summary>
		public static IEnumerable<T> SelectCastable<T>(this IEnumerable source)
		{
			foreach (object item in source)
			{
				if (item is T)
				{
					yield return (T)item;
				}
			}
		}

		/// <summary>
		/// predicate 를 만족하는 첫 원소의 순서 (없으면 -1).
		/// </summary>
		public static int IndexOf<T>(this IEnumerable<T> source, System.Func<T, bool> predicate)
		{
			int index = 0;
			foreach (var item in source)
			{
				if (predicate(item))
				{
					return index;
				}
				index++;
			}
			return -1;
		}
	}
}
