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
	}
}
