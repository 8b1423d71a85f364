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

		/// <summary>
		/// 월드 위치를 캔버스 안의 위치(캔버스 로컬 좌표)로 바꿉니다.
		/// </summary>
		public static Vector3 GetCanvasPosition(this Canvas canvas, Vector3 worldPosition)
		{
			return canvas.transform.InverseTransformPoint(worldPosition);
		}
	}
}
