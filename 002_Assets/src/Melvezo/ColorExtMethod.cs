using UnityEngine;

namespace Melvezo
{
	public static class ColorExtMethod
	{
		/// <summary>
		/// 알파만 alpha 로 바꾼 색.
		/// </summary>
		public static Color OverrideAlpha(this Color color, float alpha)
		{
			color.a = alpha;
			return color;
		}
	}
}
