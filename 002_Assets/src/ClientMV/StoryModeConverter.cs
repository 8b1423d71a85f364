/*
 * Maps between stage IDs, duel types and the string keys used for per-stage progress. The
 * hundred-thousands band of a stage ID selects its mode, matching the StageMode base values.
 * ConvertStageTypeToString builds a key from a prefix for each scripted duel type plus an optional
 * difficulty suffix, and FindStageType reuses it. The remaining helpers pull stage data or the
 * after-comics scene from a duel-end message by duel type.
 */
using System;
using System.Text;
using ClientMV.Data;
using ClientMV.DuelScene;
using EvtaRel.Duel;
using Melvezo;
using Duel = EvtaRel.Duel;

namespace ClientMV
{
    using static ClientMV.Data.DB;
    public static class StoryModeConverter
    {
        /// <summary>
        /// Each value is the base of a 100000-wide ID band, and stage numbers are added to it.
        /// </summary>
        public enum StageMode
        {
            Campaign = 100000,
            SpecialOps = 200000,
            Operation = 300000,
            EventMode = 400000,
            InfinityMode = 600000,
            BlitzMode = 700000,
            BlitzTrial = 800000
        }

        /// <summary>
        /// Example: Campaign with stage number 12 gives 100012. There is no range check, so a stage
        /// number of 100000 or more lands in the next band.
        /// </summary>
        public static int GetStageModeIndex(StageMode mode, int stageNumber)
        {
            return (int)mode + stageNumber;
        }

        public static string FindStageType(int stageID)
        {
            const int ModDivider = 100000;
            // Integer division picks the band: 200315 gives 2. Bands without a case, such as 0 or
            // 5, log an error and return an empty string.
            var stageMod = (int)(stageID / ModDivider);
            switch (stageMod)
            {
                case 1:
                    return ConvertStageTypeToString(DuelType.CampaignStage);

                case 2:
                    // Special missions carry their own difficulty, so it is looked up by ID to
                    // choose the hard or normal key.
                    var difficulty = DB.SpecialMissionDataManager.GetStageDifficultyByID(stageID);
                    return ConvertStageTypeToString(DuelType.SpecialMission, difficulty);

                case 3:
                    return ConvertStageTypeToString(DuelType.Trial);

                case 4:
                    return ConvertStageTypeToString(DuelType.OriginalStory);

                case 6:
                    return ConvertStageTypeToString(DuelType.Infinity);
                
                case 7:
                    return ConvertStageTypeToString(DuelType.BlitzPVE);

                default:
                    Trace.Error("FindStageType - Invalid Stage Type {0}", stageMod);
                    return string.Empty;
            }
        }

        /// <summary>
        /// Same band mapping as FindStageType, but returns the duel type, or null for an unknown
        /// band.
        /// </summary>
        public static Duel.DuelType? FindStoryType(int stageID)
        {
            const int ModDivider = 100000;
            var stageMod = (int)(stageID / ModDivider);
            switch (stageMod)
            {
                case 1:
                    return Duel.DuelType.CampaignStage;

                case 2:
                    return Duel.DuelType.SpecialMission;

                case 3:
                    return Duel.DuelType.Trial;

                case 4:
                    return Duel.DuelType.OriginalStory;

                case 6:
                    return Duel.DuelType.Infinity;
                
                case 7:
                    return Duel.DuelType.BlitzPVE;

                default:
                    Trace.Error("FindStoryType - Invalid Stage Type {0}", stageMod);
                    return null;
            }
        }

        public static string ConvertStageTypeToString(DuelType type, StageDifficulty difficulty = StageDifficulty.Normal)
        {
            // Non-scripted duel types have no key and give null.
            if (!type.IsScripted())
            {
                return null;
            }

            var result = new StringBuilder();
            switch (type)
            {
                case DuelType.CampaignStage:
                    result.Append("story");
                    break;

                case DuelType.SpecialMission:
                    result.Append("special");
                    break;

                case DuelType.Trial:
                    result.Append("operation");
                    break;

                case DuelType.OriginalStory:
                    result.Append("comics");
                    break;

                case DuelType.Infinity:
                    result.Append("infinity");
                    break;
                
                case DuelType.BlitzPVE:
                    result.Append("blitz");
                    break;

                case DuelType.BlitzTrial:
                    result.Append("blitzTrial");
                    break;

                default:
                    // A scripted type with no prefix listed here throws rather than producing a
                    // partial key.
                    throw new ArgumentOutOfRangeException("type", type, null);
            }

            // Normal adds nothing and Hard adds "_hard". For example, Trial with Hard gives
            // "operation_hard". Any other difficulty value also adds nothing.
            switch (difficulty)
            {
                case StageDifficulty.Normal:
                    break;

                case StageDifficulty.Hard:
                    result.Append("_");
                    result.Append(StageDifficulty.Hard.ToString().ToLower());
                    break;
            }

            return result.ToString();
        }

        /// <summary>
        /// Each branch casts the scene parameter to the type its duel type uses, so a mismatched
        /// parameter throws InvalidCastException. Types not listed return null.
        /// </summary>
        public static StageDataBase GetStageData(Duel.DuelType duelType, DuelSceneEndModule.DuelEndMessage msg)
        {
            var dueScenePara = msg.DuelSceneParameter;
            switch(duelType)
            {
                case Duel.DuelType.SpecialMission:
                    var specialMissionDuelSceneParameter = (SpecialMissionDuelSceneParameter)dueScenePara;
                    return specialMissionDuelSceneParameter.MissionData;

                case Duel.DuelType.CampaignStage:
                    var campaignDuelSceneParameter = (CampaignDuelSceneParameter)dueScenePara;
                    return campaignDuelSceneParameter.StageData;

                case Duel.DuelType.Trial:
                    var operationDuelSceneParameter = (OperationDuelSceneParameter)dueScenePara;
                    return operationDuelSceneParameter.StageData;

                case Duel.DuelType.OriginalStory:
                    // Event-mode data is tried first. The original-story manager is used only when
                    // that returns null.
                    return (StageDataBase)EventModeDataRepository.GetStageData(dueScenePara.StageId) ?? DB.OriginalStoryDataManager.GetStageDataByID(dueScenePara.StageId);

                case Duel.DuelType.Infinity:
                    return DB.InfinityModeDataRepository.GetStageData(dueScenePara.StageId);
                
                case Duel.DuelType.BlitzPVE:
                    return BlitzModeDataRepository.GetStageData(dueScenePara.StageId);

                case Duel.DuelType.BlitzTrial:
                    return ((BlitzTrialDuelSceneParameter)dueScenePara).StageData;

                default:
                    return null;
            }
        }

        /// <summary>
        /// Only campaign stages define an after-comics scene; every other type returns null.
        /// </summary>
        public static string GetAfterComicsScene(Duel.DuelType duelType, DuelSceneEndModule.DuelEndMessage msg)
        {
            var dueScenePara = msg.DuelSceneParameter;
            switch (duelType)
            {
                case Duel.DuelType.CampaignStage:
                    var campaignDuelSceneParameter = (CampaignDuelSceneParameter)dueScenePara;
                    return campaignDuelSceneParameter.StageData.AfterComics;
            }

            return null;
        }
    }
}
