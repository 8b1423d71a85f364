using UnityEngine;

namespace Melvezo
{
	public static class FloatExtMethod
	{
		/// <summary>
		/// 두 값이 거의 같은지 (Mathf.Approximately)
		/// </summary>
		public static bool Approximately(this float a, float b)
		{
			return Mathf.Approximately(a, b);
		}

		/// <summary>
		/// NaN 도 무한대도 아닌 값인지
		/// </summary>
		public static bool IsValid(this float value)
		{
			return float.IsNaN(value) == false && float.IsInfinity(value) == false;
		}

		/// <summary>
		/// 0 으로 나누거나 정의역 밖의 값을 넣어 나온 값(NaN, 무한대)인지
		/// </summary>
		public static bool IsBadDividingFloat(this float value)
		{
			return float.IsNaN(value) || float.IsInfinity(value);
		}
	}
}
