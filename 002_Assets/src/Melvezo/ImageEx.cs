using UnityEngine;
using UnityEngine.UI;

namespace Melvezo
{
	public static class ImageEx
	{
		/// <summary>
		/// 높이를 height 로 하고 너비는 스프라이트 비율에 맞춥니다. 스프라이트가 없으면 높이만 바꿉니다.
		/// </summary>
		public static void ResizeImageWithHeight(this Image image, float height)
		{
			RectTransform rectTransform = image.rectTransform;
			Sprite sprite = image.sprite;
			float width = sprite != null && sprite.rect.height > 0f ? height * sprite.rect.width / sprite.rect.height : rectTransform.sizeDelta.x;
			rectTransform.sizeDelta = new Vector2(width, height);
		}
	}
}
