namespace Melvezo
{
	public static class IntExtMethod
	{
		/// <summary>
		/// 하나 늘리고 count 에 닿으면 0 으로 돌아갑니다.
		/// </summary>
		public static int RotateInc(this int value, int count)
		{
			return (value + 1) % count;
		}

		/// <summary>
		/// 32비트 값의 맨 위 비트부터 처음 1 이 나올 때까지의 0 의 수 (0 이면 32).
		/// </summary>
		public static int CountLeadingZeroes(this int value)
		{
			uint bits = (uint)value;
			if (bits == 0)
				return 32;

			int count = 0;
			while ((bits & 0x80000000u) == 0)
			{
				bits <<= 1;
				++count;
			}
			return count;
		}
	}
}
