using System.Collections.Generic;

namespace Melvezo
{
	public static class ListEx
	{
		/// <summary>
		/// 없을 때만 더한다. 더했으면 true.
		/// </summary>
		public static bool AddIfNotExist<T>(this List<T> list, T item)
		{
			if (list.Contains(item))
			{
				return false;
			}
			list.Add(item);
			return true;
		}
	}
}
