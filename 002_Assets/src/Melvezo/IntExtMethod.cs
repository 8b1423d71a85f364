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
	}
}
