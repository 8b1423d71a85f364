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
	}
}
