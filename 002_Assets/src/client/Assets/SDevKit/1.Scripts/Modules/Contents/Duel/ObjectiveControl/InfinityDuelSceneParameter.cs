using ClientMV.Data;
using static ClientMV.Data.DB;
using Newtonsoft.Json;

namespace ClientMV.DuelScene
{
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
