/*
 * Strips a given prefix from a filter string, returning null when the prefix is absent.
 */
using System;

namespace Melvezo{
	public static class FilterHelper{
		static public string ExtractPrefixed(object filter, string prefix)
		{
			String filter_string = filter as String;

			if (filter_string.IsNullOrEmpty())
				return null;

			// Example: prefix "#" turns "#Tag" into "Tag".
			if (filter_string.StartsWith(prefix))
				return filter_string.Substring(prefix.Length);

			return null;
		}
	}
}
