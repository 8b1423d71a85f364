namespace Melvezo
{
	public static class StringExtMethod
	{
		public static bool IsNullOrEmpty(string s)
		{
			return string.IsNullOrEmpty(s);
		}

		/// <summary>
		/// 정수로 읽습니다. 읽지 못하면 defaultValue.
		/// </summary>
		public static int ToInt(this string s, int defaultValue = 0)
		{
			int value;
			return int.TryParse(s, out value) ? value : defaultValue;
		}

		public static long ToLong(this string s, long defaultValue = 0)
		{
			long value;
			return long.TryParse(s, out value) ? value : defaultValue;
		}

		public static float ToFloat(this string s, float defaultValue = 0f)
		{
			float value;
			return float.TryParse(s, System.Globalization.NumberStyles.Float, System.Globalization.CultureInfo.InvariantCulture, out value) ? value : defaultValue;
		}

		public static double ToDouble(this string s, double defaultValue = 0.0)
		{
			double value;
			return double.TryParse(s, System.Globalization.NumberStyles.Float, System.Globalization.CultureInfo.InvariantCulture, out value) ? value : defaultValue;
		}

		/// <summary>
		/// "true"/"false" (대소문자 무시) 또는 정수(0 이 아니면 true). 읽지 못하면 defaultValue.
		/// </summary>
		public static bool ToBool(this string s, bool defaultValue = false)
		{
			bool value;
			if (bool.TryParse(s, out value))
			{
				return value;
			}
			int number;
			return int.TryParse(s, out number) ? number != 0 : defaultValue;
		}

		/// <summary>
		/// 열거형 T 의 이름(대소문자 무시)이나 값으로 읽습니다. 읽지 못하면 defaultValue.
		/// </summary>
		public static T ToEnum<T>(this string s, T defaultValue = default(T))
		{
			if (string.IsNullOrEmpty(s) || !typeof(T).IsEnum)
			{
				return defaultValue;
			}
			try
			{
				return (T)System.Enum.Parse(typeof(T), s.Trim(), true);
			}
			catch (System.ArgumentException)
			{
				return defaultValue;
			}
		}

		/// <summary>
		/// begin 부터 end 앞까지의 부분 문자열.
		/// </summary>
		public static string Mid(string s, int begin, int end)
		{
			return s.Substring(begin, end - begin);
		}

		/// <summary>
		/// quote 로 감싸여 있는지.
		/// </summary>
		public static bool IsQuoted(this string s, char quote)
		{
			return s != null && s.Length >= 2 && s[0] == quote && s[s.Length - 1] == quote;
		}

		public static string DecorateQuote(this string s, char quote)
		{
			return quote + s + quote;
		}

		/// <summary>
		/// 감싼 quote 를 벗깁니다. 감싸여 있지 않으면 그대로.
		/// </summary>
		public static string UndecorateQuote(this string s, char quote)
		{
			return s.IsQuoted(quote) ? s.Substring(1, s.Length - 2) : s;
		}

		/// <summary>
		/// suffix 로 끝나면 떼어냅니다.
		/// </summary>
		public static string RemoveSuffix(this string s, string suffix)
		{
			return s.EndsWith(suffix, System.StringComparison.Ordinal) ? s.Substring(0, s.Length - suffix.Length) : s;
		}

		/// <summary>
		/// prefix 로 시작하면 떼어냅니다.
		/// </summary>
		public static string RemovePrefix(this string s, string prefix)
		{
			return s.StartsWith(prefix, System.StringComparison.Ordinal) ? s.Substring(prefix.Length) : s;
		}

		public static int IgnoreCaseCompare(this string s, string other)
		{
			return string.Compare(s, other, System.StringComparison.OrdinalIgnoreCase);
		}

		/// <summary>
		/// 첫 separator 에서 둘로 나누고 양쪽 공백을 없앱니다. separator 가 없으면 false.
		/// </summary>
		public static bool SliceWithTrim(this string s, char separator, out string left, out string right)
		{
			int index = s.IndexOf(separator);
			if (index < 0)
			{
				left = s.Trim();
				right = null;
				return false;
			}
			left = s.Substring(0, index).Trim();
			right = s.Substring(index + 1).Trim();
			return true;
		}

		/// <summary>
		/// 왼쪽부터 length 글자 (문자열이 더 짧으면 전부).
		/// </summary>
		public static string FromLeft(this string s, int length)
		{
			return s.Length <= length ? s : s.Substring(0, length);
		}

		/// <summary>
		/// "2020-01-31T09:00:00Z" 같은 날짜 문자열을 DateTime 으로 (문화권과 무관하게).
		/// </summary>
		public static System.DateTime ToDateTime(this string s)
		{
			return System.DateTime.Parse(s, System.Globalization.CultureInfo.InvariantCulture, System.Globalization.DateTimeStyles.RoundtripKind);
		}

		/// <summary>
		/// 로그에 찍을 문자열: 따옴표로 감쌉니다 (null 은 "null").
		/// </summary>
		public static string DumpString(this string s)
		{
			return s == null ? "null" : "\"" + s + "\"";
		}
	}
}
