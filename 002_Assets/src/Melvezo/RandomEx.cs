using System;

namespace Melvezo
{
	/// <summary>
	/// 게임 전체가 함께 쓰는 난수
	/// </summary>
	public static class RandomEx
	{
		public static readonly Random Random = new Random();

		/// <summary>
		/// 반반의 확률로 true
		/// </summary>
		public static bool CoinToss()
		{
			return Random.Next(2) == 0;
		}
	}
}
