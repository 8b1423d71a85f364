// Stands in for the Unity engine: UnityEngine.UI.Text, a Graphic showing a string (settings kept; no glyphs are laid out).
namespace UnityEngine.UI
{
	public class Text : MaskableGraphic
	{
		protected string m_Text = string.Empty;

		public virtual string text
		{
			get { return m_Text; }
			set
			{
				value = value ?? string.Empty;
				if (m_Text != value)
				{
					m_Text = value;
					SetVerticesDirty();
					SetLayoutDirty();
				}
			}
		}

		public Font font { get; set; }

		public int fontSize { get; set; } = 14;

		public FontStyle fontStyle { get; set; }

		public TextAnchor alignment { get; set; }

		public float lineSpacing { get; set; } = 1f;

		public bool supportRichText { get; set; } = true;

		public bool resizeTextForBestFit { get; set; }

		public HorizontalWrapMode horizontalOverflow { get; set; }

		// Width of the longest line, taking each character as half the font size wide (glyphs are not measured here).
		public virtual float preferredWidth
		{
			get
			{
				int longest = 0;
				foreach (string line in m_Text.Split('\n'))
				{
					longest = Mathf.Max(longest, line.Length);
				}
				return longest * fontSize * 0.5f;
			}
		}

		public virtual float preferredHeight => m_Text.Split('\n').Length * fontSize * lineSpacing;

		// The settings a TextGenerator lays this text out with, inside extents.
		public TextGenerationSettings GetGenerationSettings(Vector2 extents)
		{
			return new TextGenerationSettings
			{
				font = font,
				fontSize = fontSize,
				fontStyle = fontStyle,
				lineSpacing = lineSpacing,
				richText = supportRichText,
				textAnchor = alignment,
				horizontalOverflow = horizontalOverflow,
				generationExtents = extents,
				scaleFactor = 1f,
			};
		}
	}
}
