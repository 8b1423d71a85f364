/*
 * Infinity-mode duel settings; StageData is looked up from StageId on each read and excluded from
 * serialization, so only the id is saved.
 */
using ClientMV.Data;
using Newtonsoft.Json;

namespace ClientMV.DuelScene
{
	using static ClientMV.Data.DB;
	public class InfinityDuelSceneParameter : DuelSceneParameter
	{
		public InfinityDuelSceneParameter()
			: base()
		{
		}

		public InfinityDuelSceneParameter(string myName, string opponentName, int stageId)
			: base(myName, opponentName, stageId)
		{
		}

		[JsonIgnore] public InfinityStageData StageData => InfinityModeDataRepository.GetStageData(StageId);
	}
}
