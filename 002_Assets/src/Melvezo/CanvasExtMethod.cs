using UnityEngine;

namespace Melvezo
{
	public static class CanvasExtMethod
	{
		/// <summary>
		/// 캔버스 사각형의 크기.
		/// </summary>
		public static Vector2 GetSize(this Canvas canvas)
		{
			return ((RectTransform)canvas.transform).rect.size;
		}
	}
}
