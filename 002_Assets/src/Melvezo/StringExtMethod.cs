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
		public static int ToInt(string s, int defaultValue)
		{
			int value;
			return int.TryParse(s, out value) ? value : defaultValue;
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
