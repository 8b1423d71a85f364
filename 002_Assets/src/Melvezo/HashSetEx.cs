using System.Collections.Generic;

namespace Melvezo
{
	public static class HashSetEx
	{
		/// <summary>
		/// 모두 더한다 (이미 있는 것은 그대로).
		/// </summary>
		public static void AddRange<T>(this HashSet<T> set, IEnumerable<T> items)
		{
			foreach (var item in items)
			{
				set.Add(item);
			}
		}
	}
}
