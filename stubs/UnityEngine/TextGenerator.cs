// Stands in for the Unity engine: UnityEngine.TextGenerator, lays text out in lines. Glyphs are not measured: as UI.Text does,
// each character is half the font size wide and a line is the font size times the line spacing high; with Wrap, a line
// breaks before the character that would pass the extents' width. Every character of the string (newlines too) gets a UICharInfo.
using System.Collections.Generic;

namespace UnityEngine
{
	public class TextGenerator
	{
		private readonly List<UICharInfo> characterList = new List<UICharInfo>();
		private readonly List<UILineInfo> lineList = new List<UILineInfo>();

		public IList<UICharInfo> characters => characterList;

		public IList<UILineInfo> lines => lineList;

		public int characterCount => characterList.Count;

		public int lineCount => lineList.Count;

		public void Invalidate()
		{
			characterList.Clear();
			lineList.Clear();
		}

		public bool Populate(string str, TextGenerationSettings settings)
		{
			Invalidate();
			float scale = settings.scaleFactor > 0f ? settings.scaleFactor : 1f;
			float charWidth = settings.fontSize * 0.5f * scale;
			int lineHeight = Mathf.RoundToInt(settings.fontSize * scale);
			float leading = settings.fontSize * (settings.lineSpacing - 1f) * scale;
			float maxWidth = settings.generationExtents.x * scale;
			bool wrap = settings.horizontalOverflow == HorizontalWrapMode.Wrap && maxWidth > 0f;

			float x = 0f, y = 0f;
			lineList.Add(new UILineInfo { startCharIdx = 0, height = lineHeight, topY = y, leading = leading });
			for (int i = 0; i < (str ?? string.Empty).Length; i++)
			{
				if (wrap && x > 0f && x + charWidth > maxWidth && str[i] != '\n')
				{
					y -= lineHeight + leading;
					x = 0f;
					lineList.Add(new UILineInfo { startCharIdx = i, height = lineHeight, topY = y, leading = leading });
				}
				float width = str[i] == '\n' ? 0f : charWidth;
				characterList.Add(new UICharInfo { cursorPos = new Vector2(x, y), charWidth = width });
				x += width;
				if (str[i] == '\n')
				{
					y -= lineHeight + leading;
					x = 0f;
					lineList.Add(new UILineInfo { startCharIdx = i + 1, height = lineHeight, topY = y, leading = leading });
				}
			}
			return true;
		}
	}
}
