using UnityEngine;

namespace ClientMV.UI
{
	/// <summary>
	/// 노치 보정 루트. 화면의 안전 영역(Screen.safeArea) 밖 여백(화면 픽셀)을 알려 주고, 자신의 RectTransform 을 그만큼 안쪽으로 들여
	/// 자식 UI 가 노치에 가리지 않게 합니다. 노치 덮개(NotchSupportHelper)와 연출은 여백에 MarginRatio 를 곱해 캔버스 단위로 씁니다.
	/// </summary>
	public class NotchSupport : MonoBehaviour
	{
		/// <summary>
		/// 안전 영역이 화면보다 작은(노치가 있는) 기기인지.
		/// </summary>
		public static bool Enabled
		{
			get
			{
				Rect safeArea = Screen.safeArea;
				return safeArea.width < Screen.width || safeArea.height < Screen.height;
			}
		}

		public float MarginLeft => Screen.safeArea.xMin;
		public float MarginRight => Screen.width - Screen.safeArea.xMax;
		public float MarginBottom => Screen.safeArea.yMin;
		public float MarginTop => Screen.height - Screen.safeArea.yMax;

		/// <summary>
		/// 화면 픽셀 하나의 캔버스 단위 길이.
		/// </summary>
		public float MarginRatio
		{
			get
			{
				Canvas canvas = GetComponentInParent<Canvas>();
				RectTransform canvasTransform = canvas != null ? canvas.GetComponent<RectTransform>() : null;
				if (canvasTransform == null || canvasTransform.rect.width <= 0f)
					return 1f;

				return canvasTransform.rect.width / Screen.width;
			}
		}

		void Start()
		{
			RectTransform rectTransform = gameObject.GetComponent<RectTransform>();
			if (rectTransform == null)
				rectTransform = gameObject.AddComponent<RectTransform>();

			rectTransform.anchorMin = Vector2.zero;
			rectTransform.anchorMax = Vector2.one;
			if (Enabled && enabled)
			{
				rectTransform.offsetMin = new Vector2(MarginLeft, MarginBottom) * MarginRatio;
				rectTransform.offsetMax = -new Vector2(MarginRight, MarginTop) * MarginRatio;
			}
			else
			{
				rectTransform.offsetMin = Vector2.zero;
				rectTransform.offsetMax = Vector2.zero;
			}
		}
	}
}
