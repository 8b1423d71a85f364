/*
 * Scroll row for one chapter. SetData only stores the per-difficulty chapter list and announces it
 * with SetDataComplete. The stage entries are filled later, when a ChangeDifficulty message
 * chooses which difficulty to show.
 */
namespace ClientMV.UI.SpecialMission
{
	using System.Collections.Generic;
	using ClientMV;
	using ClientMV.Data;
    using Melvezo;

	public class ChapterScrollItem : ScrollItem
	{
        private List<StageInfoItem> stageList;

        private List<SpecialMissionChapterData> ChapterDataList;

        public class ChangeDifficulty : MessageBase
        {
            public StageDifficulty StageDifficulty;
        }

        public class SetDataComplete : MessageBase
        {
            public List<SpecialMissionChapterData> ChapterDataList;
        }


        protected override void Awake()
        {
            base.Awake();

            this.stageList = new List<StageInfoItem>(this.GetComponentsInChildren<StageInfoItem>());
        }

        protected override void OnDisable()
        {
            // Clearing the list makes any ChangeDifficulty handled before the next SetData return
            // without touching the stages.
            this.ChapterDataList = null;
        }

        public override void SetData(IScrollItemData scrollData)
        {
            this.ChapterDataList = (scrollData as ChapterScrollData).ChapterDataList;

            new ChapterScrollItem.SetDataComplete() { ChapterDataList = this.ChapterDataList }.Dispatch();
        }

        private void SetData(StageDifficulty difficulty)
        {
            // The difficulty's integer value indexes the list, so a difficulty past the list's end
            // is ignored.
            if (this.ChapterDataList == null || this.ChapterDataList.Count <= (int)difficulty)
            {
                return;
            }

            for (int i = 0; i < this.stageList.Count; ++i)
            {
                // Stage entry i shows mission i of that difficulty, and a null mission hides the
                // entry.
                SpecialMissionData specialMissionData = this.ChapterDataList[(int)difficulty].Missions[i];

                if (specialMissionData != null)
                {
                    this.stageList[i].SetActive(true);
                    this.stageList[i].SetData(specialMissionData, difficulty);
                }
                else
                {
                    this.stageList[i].SetActive(false);
                }
            }
        }

        #region Message
        

        [Handler]
        private void OnHandler(ChapterScrollItem.ChangeDifficulty msg)
        {
            this.SetData(msg.StageDifficulty);
        }
        #endregion Message
	}
}
