/*
 * Builds integer stage indexes by adding a stage number to a mode base value. It also looks up a
 * stage's number in the data tables by type string and stage ID. Original story indexes add two
 * bases, so the OriginalStoryMode values act as smaller offsets inside the OriginalStory range.
 */
using System;
using static ClientMV.Data.DB;

namespace ClientMV
{
    public static class StageModeIndexer
    {
        public enum StageMode
        {
            Campaign = 100000,
            SpecialMission = 200000,
            Operation = 300000,
            OriginalStory = 400000,
        }

        public enum OriginalStoryMode
        {
            NotOriginal = 10000,
            Avengers = 20000,
            WinterSoldier = 30000,           
            TheGuardiansOfGalaxy = 40000
        }

        /// <summary>
        /// Example: Operation with stage 7 gives 300000 + 7 = 300007. Stage numbers of 100000 or
        /// more reach into the next mode's range.
        /// </summary>
        public static int GetStageModeIndex(StageMode mode, int stageNumber)
        {
            return (int)mode + stageNumber;
        }

        /// <summary>
        /// An unrecognised type string, null included, falls to default and throws
        /// ArgumentOutOfRangeException.
        /// </summary>
        public static int GetStageNumberByID(string type, int stageID)
        {
            switch (type)
            {
                case "special":
                    return SpecialMissionDataManager.GetMissionDataByID(stageID).Number;
                case "story":
                    return CampaignStageDataManager.GetStageDataByID(stageID).Number;
                case "comics":
                    return OriginalStoryDataManager.GetStageDataByID(stageID).Number;
                case "operation":
                    return Data.DB.OperationDataManager.GetOperationDataByID(stageID).Number;
                default:
                    throw new ArgumentOutOfRangeException(nameof(type), type, null);
            }

        }

        /// <summary>
        /// Example: WinterSoldier with stage 3 gives 400000 + 30000 + 3 = 430003.
        /// </summary>
        public static int GetOriginalStoryIndex(OriginalStoryMode originalStoryMode, int stageNumber)
        {
            return (int) StageMode.OriginalStory + (int)originalStoryMode + stageNumber;
        }
    }
}
