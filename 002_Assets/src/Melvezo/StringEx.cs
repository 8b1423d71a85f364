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

		/// <summary>
		/// index 자리의 글자(구분자)를 빼고 앞과 뒤로 나눕니다.
		/// </summary>
		public static void Slice(this string s, int index, out string left, out string right)
		{
			left = s.Substring(0, index);
			right = s.Substring(index + 1);
		}

		public static bool IsBoolTrueString(this string s)
		{
			return s != null && s.Equals(bool.TrueString, System.StringComparison.OrdinalIgnoreCase);
		}

		/// <summary>
		/// 첫 separator 에서 앞과 뒤로 나눕니다. separator 가 없으면 false (left 는 전체, right 는 null).
		/// </summary>
		public static bool Slice(this string s, char separator, out string left, out string right)
		{
			int index = s.IndexOf(separator);
			if (index < 0)
			{
				left = s;
				right = null;
				return false;
			}
			s.Slice(index, out left, out right);
			return true;
		}
	}
}
