/*
 * Holds what one event news entry in a scroll list needs: the news item, its deco and cover
 * textures, a fallback cover path, and new-mark and daily-stage flags.
 */
namespace ClientMV
{
	using ClientMV.Protocol;
	using ClientMV.UI;
	using UnityEngine;

	public class EventScrollData : IScrollItemData
	{
		public EventNewsItem EventNewsItem { get; set; }
		public Texture2D DecoIamgeTexture { get; set; }
		public Texture2D CoverImageTexture { get; set; }
		public string DefaultCoverImagePath { get; set; }
		public bool IsNewMark { get; set; }
		public bool IsDailyStage { get; set; }
	}
}
