/*
 * Reads strings as enum values: the generic Parse trims and throws on an unknown value, IsParsable
 * checks declared names only, and the Type overload of Parse returns null instead of throwing.
 */
using System;

namespace Melvezo
{
	/// <summary>
	/// 문자열을 열거형 값으로 읽는다.
	/// </summary>
	public static class EnumEx
	{
		public static T Parse<T>(this string value, bool ignoreCase = false) where T : struct
		{
			return (T)Enum.Parse(typeof(T), value.Trim(), ignoreCase);
		}

		public static bool IsParsable<T>(string value, bool ignoreCase = false) where T : struct
		{
			return IsParsable(typeof(T), value, ignoreCase);
		}

		public static bool IsParsable(this Type enumType, string value, bool ignoreCase = false)
		{
			if (string.IsNullOrEmpty(value))
			{
				return false;
			}
			// Only exact declared names match and the value is not trimmed, so "1" or " Red "
			// return false even though Parse would accept them.
			foreach (var name in Enum.GetNames(enumType))
			{
				if (string.Equals(name, value, ignoreCase ? StringComparison.OrdinalIgnoreCase : StringComparison.Ordinal))
				{
					return true;
				}
			}
			return false;
		}

		// 읽을 수 없는 값이면 null (ShowObjective, Variant.GetEnumValue 가 그렇게 받는다).
		public static object Parse(this Type enumType, string value, bool ignoreCase = false)
		{
			return Enum.TryParse(enumType, value?.Trim(), ignoreCase, out object result) ? result : null;
		}
	}
}
