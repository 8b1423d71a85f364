// Stands in for the Unity engine: UnityEngine.TextGenerationSettings, what a TextGenerator lays text out with.
namespace UnityEngine
{
	public struct TextGenerationSettings
	{
		public Font font;
		public int fontSize;
		public FontStyle fontStyle;
		public float lineSpacing;
		public bool richText;
		public TextAnchor textAnchor;
		public HorizontalWrapMode horizontalOverflow;
		public Vector2 generationExtents;
		public float scaleFactor;
	}
}
