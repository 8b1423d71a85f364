/*
 * Original story stage entry that adds a clear state, a cover path and display numbers to the
 * shared stage base. It finds its own comic from its ID.
 */
using EvtaRel;
using Melvezo;
using IxmeZa;
using UnityEngine;

namespace ClientMV.Data
{
    /// <summary>스토리 및 원작 진행 상황</summary>
    public class OriginalStoryStageData : StageDataBase, UI.IScrollItemData
    {
        private const string STAGE_COVER_PATH = "Images/OriginalStory/StageCover/";
        #region Properties

        public OriginalStoryStageData() : base()
        {
            // A new ClearData has no clears, so its state is ToClear until progress is applied.
            ClearData = new StageClearData();
        }

        // 스토리 챕터 표시 넘버
        public int Number { get { return (ID % 1000) - 1; } }

        public string CoverPath { get { return STAGE_COVER_PATH + Image; } }

        #endregion

        #region Methods

        public OriginalStoryComicsData GetComicsData()
        {
            // The stage ID maps back to its comic's block: (402005 - 400000) / 1000 = 2.
            int dataTableIndex = (ID - OriginalStoryDataManager.ORIGINAL_STORY_START_ID) / 1000;
            return DB.OriginalStoryDataManager.ComicsDataTable[dataTableIndex];
        }

        public bool IsIntroComics() { return !Comics.IsNullOrEmpty(); }

        #endregion

        public string Comics;
        public string Image;
        public int episodeNumber;
    }
}
