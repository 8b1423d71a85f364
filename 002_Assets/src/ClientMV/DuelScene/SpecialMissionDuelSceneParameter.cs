/*
 * Special-mission duel settings; MissionData is resolved from StageId on each read and not
 * serialized, and MissionNumber reads through it, so every access does a fresh lookup.
 */
using ClientMV.Data;
using Newtonsoft.Json;

namespace ClientMV.DuelScene
{
	using static ClientMV.Data.DB;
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
