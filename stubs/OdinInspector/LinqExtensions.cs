// Stands in for Odin Inspector's utilities (Sirenix.Utilities.LinqExtensions): ForEach over any sequence, Convert of an untyped sequence.
using System;
using System.Collections.Generic;

namespace Sirenix.Utilities
{
    public static class LinqExtensions
    {
        public static IEnumerable<T> ForEach<T>(this IEnumerable<T> source, Action<T> action)
        {
            foreach (var item in source) action(item);
            return source;
        }

        public static IEnumerable<T> Convert<T>(this System.Collections.IEnumerable source, Func<object, T> converter)
        {
            foreach (var item in source) yield return converter(item);
        }
    }
}
