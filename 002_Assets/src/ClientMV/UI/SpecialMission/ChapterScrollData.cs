/*
 * Scroll item payload holding one chapter's data per difficulty, indexed by StageDifficulty.
 */
namespace ClientMV.UI.SpecialMission
{
	using System.Collections.Generic;
	using ClientMV;
	using ClientMV.Data;
    
	public class ChapterScrollData : IScrollItemData
	{
		public List<SpecialMissionChapterData> ChapterDataList;
	}
}
