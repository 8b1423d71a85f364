/*
 * Parses an enum string, returning the given default whenever Enum.Parse throws.
 */
using System;

namespace IxmeZa
{
	public static class EnumTypeEx
	{
		public static T ParseOrDefault<T>(string stringValue, T defaultValue, bool ignoreCase = false)
		{
			try
			{
				return (T)Enum.Parse(typeof(T), stringValue, ignoreCase);
			}
			catch (Exception)
			{
				return defaultValue;
			}
		}
	}
}
