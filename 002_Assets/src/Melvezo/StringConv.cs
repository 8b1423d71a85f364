/*
 * Static wrappers that turn strings into typed values and fall back to a default when parsing
 * fails. The typed methods forward to the string extension parsers. To chooses a path by target
 * type: strings pass through, enums and bools use their own parsers, and other types go through
 * Convert.ChangeType with the invariant culture.
 */
using System;

namespace Melvezo
{
	/// <summary>
	/// 문자열을 값으로 바꿉니다. 읽지 못하면 기본값.
	/// </summary>
	public static class StringConv
	{
		public static int ToInt(string s, int defValue)
		{
			return s.ToInt(defValue);
		}

		public static long ToLong(string s, long defValue)
		{
			return s.ToLong(defValue);
		}

		public static float ToFloat(string s, float defValue)
		{
			return s.ToFloat(defValue);
		}

		public static double ToDouble(string s, double defValue)
		{
			return s.ToDouble(defValue);
		}

		public static bool ToBool(string s, bool defValue)
		{
			return s.ToBool(defValue);
		}

		public static T ToEnum<T>(string s, T defValue, bool ignoreCase)
		{
			// Null or empty input, a non-enum T, and unknown names all return defValue instead of
			// throwing.
			if (string.IsNullOrEmpty(s) || !typeof(T).IsEnum || !typeof(T).IsParsable(s.Trim(), ignoreCase))
			{
				return defValue;
			}
			return (T)EnumEx.Parse(typeof(T), s, ignoreCase);
		}

		/// <summary>
		/// To() 가 바꿀 수 있는 타입인지: 문자열, 기본 수 타입, bool, 열거형.
		/// </summary>
		public static bool IsSupported(this Type type)
		{
			return type == typeof(string) || type.IsEnum || type.IsPrimitive || type == typeof(decimal);
		}

		/// <summary>
		/// type 의 값으로 바꿉니다. 읽지 못하면 type 의 기본값.
		/// </summary>
		public static object To(Type type, string s)
		{
			if (type == typeof(string))
			{
				return s;
			}
			if (type.IsEnum)
			{
				// When the name cannot be parsed, Activator.CreateInstance gives the enum's zero
				// value.
				return type.IsParsable(s == null ? null : s.Trim(), true) ? EnumEx.Parse(type, s, true) : Activator.CreateInstance(type);
			}
			if (type == typeof(bool))
			{
				return s.ToBool(false);
			}
			try
			{
				return Convert.ChangeType(s, type, System.Globalization.CultureInfo.InvariantCulture);
			}
			catch (Exception e) when (e is FormatException || e is InvalidCastException || e is OverflowException || e is ArgumentNullException)
			{
				// Unparsable or null text gives the type's default. For example, To(typeof(int),
				// "abc") returns 0.
				return type.IsValueType ? Activator.CreateInstance(type) : null;
			}
		}
	}
}
