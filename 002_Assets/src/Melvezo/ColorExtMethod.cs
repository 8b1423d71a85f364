using UnityEngine;

namespace Melvezo
{
	public static class ColorExtMethod
	{
		/// <summary>
		/// 알파만 바꾼 색.
		/// </summary>
		public static Color OverrideAlpha(this Color color, float alpha)
		{
			return new Color(color.r, color.g, color.b, alpha);
		}
	}
}
