/*
 * Duel scene parameter for story stages; StageData is fetched from the shared data manager by
 * StageId on every access rather than stored.
 */
using ClientMV.Data;
using Newtonsoft.Json;

namespace ClientMV.DuelScene
{
    using static ClientMV.Data.DB;
    public class OriginalStoryDuelSceneParameter : DuelSceneParameter
    {
        [JsonConstructor]
        public OriginalStoryDuelSceneParameter(string myName, string opponentName, int stageId) : base(myName, opponentName, stageId)
        {
        }

        public OriginalStoryStageData StageData => OriginalStoryDataManager.GetStageDataByID(StageId);
        public int StageNumber => StageData.Number;
    }
}
