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
	}
}
