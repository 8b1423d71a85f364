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
	}
}
