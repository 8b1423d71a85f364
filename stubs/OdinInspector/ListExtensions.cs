// Stands in for Odin Inspector's utilities (Sirenix.Utilities.ListExtensions): AddRange on any IList.
using System.Collections.Generic;

namespace Sirenix.Utilities
{
    public static class ListExtensions
    {
        public static void AddRange<T>(this IList<T> list, IEnumerable<T> collection)
        {
            foreach (var item in collection) list.Add(item);
        }
    }
}
