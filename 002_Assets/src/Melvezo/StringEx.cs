namespace Melvezo
{
	public static class StringEx
	{
		public static bool IsNullOrEmpty(this string s)
		{
			return string.IsNullOrEmpty(s);
		}

		public static bool IsBoolString(this string s)
		{
			return s != null && (s.Equals(bool.TrueString, System.StringComparison.OrdinalIgnoreCase) || s.Equals(bool.FalseString, System.StringComparison.OrdinalIgnoreCase));
		}

		public static bool IsBoolTrueString(this string s)
		{
			return s != null && s.Equals(bool.TrueString, System.StringComparison.OrdinalIgnoreCase);
		}
	}
}
