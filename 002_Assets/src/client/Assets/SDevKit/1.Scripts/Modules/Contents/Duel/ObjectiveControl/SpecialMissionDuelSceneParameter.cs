using ClientMV.Data;
using static ClientMV.Data.DB;
using Newtonsoft.Json;

namespace ClientMV.DuelScene
{
	public class SpecialMissionDuelSceneParameter : DuelSceneParameter
	{
		public SpecialMissionDuelSceneParameter()
		{
		}

		public SpecialMissionDuelSceneParameter(string myName, string opponentName, int stageId)
			: base(myName, opponentName, stageId)
		{
		}

		[JsonIgnore] public SpecialMissionData MissionData => SpecialMissionDataManager.GetMissionDataByID(StageId);

		[JsonIgnore] public int MissionNumber => MissionData.Number;
	}
}
