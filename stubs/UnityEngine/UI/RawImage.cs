// Stands in for the Unity engine: UnityEngine.UI.RawImage, a Graphic showing an area (uvRect) of a texture.
namespace UnityEngine.UI
{
	public class RawImage : MaskableGraphic
	{
		private Texture textureValue;

		public Texture texture
		{
			get { return textureValue; }
			set { textureValue = value; SetMaterialDirty(); }
		}

		public Rect uvRect { get; set; } = new Rect(0f, 0f, 1f, 1f);

		public override Texture mainTexture => textureValue;

		// Sizes the rect to the shown part of the texture in pixels.
		public override void SetNativeSize()
		{
			if (textureValue != null && rectTransform != null)
			{
				rectTransform.anchorMax = rectTransform.anchorMin;
				// Sizes are not rounded to whole pixels, unlike Unity.
				rectTransform.sizeDelta = new Vector2(textureValue.width * uvRect.width, textureValue.height * uvRect.height);
			}
		}
	}
}
