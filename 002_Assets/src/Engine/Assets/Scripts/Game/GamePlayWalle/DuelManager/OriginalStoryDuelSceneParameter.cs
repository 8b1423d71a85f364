using ClientMV.Data;
using static ClientMV.Data.DB;
using Newtonsoft.Json;

namespace ClientMV.DuelScene
{
    public class OriginalStoryDuelSceneParameter : DuelSceneParameter
    {
        [JsonConstructor]
        public OriginalStoryDuelSceneParameter(string myName, string opponentName, int stageId) : base(myName, opponentName)
        {
            StageId = stageId;
        }

        public OriginalStoryStageData StageData => OriginalStoryDataManager.GetStageDataByID(StageId);
        public int StageNumber => StageData.Number;
    }
}
