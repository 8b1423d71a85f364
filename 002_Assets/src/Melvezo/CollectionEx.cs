/*
 * Emptiness checks for any ICollection, as extension methods.
 */
using System.Collections.Generic;

namespace Melvezo
{
	public static class CollectionEx
	{
		public static bool IsNullOrEmpty<T>(this ICollection<T> collection)
		{
			return collection == null || collection.Count == 0;
		}

		/// <summary>
		/// Unlike IsNullOrEmpty, a null collection throws NullReferenceException here.
		/// </summary>
		public static bool IsEmpty<T>(this ICollection<T> collection)
		{
			return collection.Count == 0;
		}
	}
}
