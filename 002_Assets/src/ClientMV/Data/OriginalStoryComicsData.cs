/*
 * Describes one comic of the original story. Its stage range, progress and navigation all come
 * from the Stages list that the data manager fills after loading.
 */
using Melvezo;
using IxmeZa;
using System.Collections.Generic;
using UnityEngine;
using ClientMV.UI.OriginalStory;

namespace ClientMV.Data
{
    /// <summary>만화 데이터 테이블</summary>
    public class OriginalStoryComicsData : UI.IScrollItemData
    {
        private const string COMICS_COVER_PATH = "Images/OriginalStory/ComicsCover/";

        public int ID;
        public string Image;
        public string Title;
        public string TitleKey;
        public string Comment;

        /// <summary>해당 만화의 StageID From~To</summary>
        public int StageIDFrom { get { return OriginalStoryDataManager.ORIGINAL_STORY_START_ID + ID * 1000 + 1; } }
        /// <summary>
        /// Each comic owns a block of 1000 stage IDs. For ID 2, the range is 402001 to 403000.
        /// </summary>
        public int StageIDTo { get { return StageIDFrom + 999; } }

        /// <summary>
        /// Only the comic with ID 1 reports itself as available.
        /// </summary>
        public bool IsAvailable { get { return ID == 1; } }
        public string CoverPath { get { return COMICS_COVER_PATH + Image; } }
        public List<OriginalStoryStageData> Stages;

        /// <summary>
        /// Counts cleared stages from the start and stops at the first uncleared one. For example,
        /// cleared, cleared, uncleared, cleared gives 2.
        /// </summary>
        public int ProgressedStage
        {
            get
            {
                int progressedStage = 0;
                foreach (OriginalStoryStageData stage in Stages)
                {
                    if (!stage.ClearData.IsCleared())
                        break;

                    progressedStage += 1;
                }
                return progressedStage;
            }
        }
        public Difficulty OpenedDiff
        {
            get
            {
                return Difficulty.Hard;
            }
        }

        /// <summary>
        /// Returns null when the given stage is not in this comic's list or is its last stage.
        /// </summary>
        public OriginalStoryStageData GetNextStoryStage(OriginalStoryStageData currentStage)
        {
            int index = Stages.IndexOf(currentStage);
            if (index == -1)
                return null;

            int nextIndex = index + 1;
            if (Stages.Count <= nextIndex)
                return null;

            return Stages[nextIndex];
        }
    }
}
