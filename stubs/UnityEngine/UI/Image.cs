// Stands in for the Unity engine: UnityEngine.UI.Image, a Graphic showing a sprite (simple, sliced, tiled or filled).
namespace UnityEngine.UI
{
	public class Image : MaskableGraphic
	{
		public enum Type
		{
			Simple,
			Sliced,
			Tiled,
			Filled,
		}

		public enum FillMethod
		{
			Horizontal,
			Vertical,
			Radial90,
			Radial180,
			Radial360,
		}

		private Sprite spriteValue;
		private Sprite overrideSpriteValue;
		private float fillAmountValue = 1f;

		public Sprite sprite
		{
			get { return spriteValue; }
			set
			{
				if (spriteValue != value)
				{
					spriteValue = value;
					SetAllDirty();
				}
			}
		}

		// The sprite shown: the override when one is set, else the sprite.
		public Sprite overrideSprite
		{
			get { return overrideSpriteValue != null ? overrideSpriteValue : spriteValue; }
			set { overrideSpriteValue = value; SetAllDirty(); }
		}

		public Type type { get; set; }

		public FillMethod fillMethod { get; set; } = FillMethod.Radial360;

		public int fillOrigin { get; set; }

		public bool fillClockwise { get; set; } = true;

		public bool preserveAspect { get; set; }

		public float fillAmount
		{
			get { return fillAmountValue; }
			set { fillAmountValue = Mathf.Clamp01(value); SetVerticesDirty(); }
		}

		public override Texture mainTexture => overrideSprite != null ? overrideSprite.texture : base.mainTexture;

		// Sizes the rect to the sprite's pixel size.
		public override void SetNativeSize()
		{
			if (overrideSprite != null && rectTransform != null)
			{
				rectTransform.anchorMax = rectTransform.anchorMin;
				rectTransform.sizeDelta = overrideSprite.rect.size;
			}
		}
	}
}
