namespace ClientMV.UI.SpecialMission
{
	using System.Collections.Generic;
	using ClientMV;
	using ClientMV.Data;
	using ClientMV.UI.Stage;
    
	public class ChapterScrollData : IScrollItemData
	{
		public List<SpecialMissionChapterData> ChapterDataList;
	}
}
