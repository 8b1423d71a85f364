using System;

namespace Melvezo
{
	public static class BitConvert
	{
		/// <summary>
		/// 32비트 이하 정수형 enum 값을 int 로.
		/// </summary>
		public static int Enum32ToInt<TEnum>(TEnum value) where TEnum : struct
		{
			return Convert.ToInt32(value);
		}
	}
}
