using UnityEngine;

namespace Melvezo
{
	public static class RectExtMethod
	{
		/// <summary>
		/// point 를 품도록 넓힌 사각형.
		/// </summary>
		public static Rect ExpandTo(this Rect rect, Vector2 point)
		{
			return Rect.MinMaxRect(Mathf.Min(rect.xMin, point.x), Mathf.Min(rect.yMin, point.y), Mathf.Max(rect.xMax, point.x), Mathf.Max(rect.yMax, point.y));
		}
	}
}
