/*
 * Holds campaign duel settings, resolving the stage record from StageId each time StageData or
 * StageNumber is read.
 */
using ClientMV.Data;
using Newtonsoft.Json;

namespace ClientMV.DuelScene
{
	using static ClientMV.Data.DB;
	public class CampaignDuelSceneParameter : DuelSceneParameter
	{
		[JsonConstructor]
		public CampaignDuelSceneParameter(string myName, string opponentName, int stageId)
			: base(myName, opponentName, stageId)

		{
			// Computed whenever this constructor runs, including when Json.NET deserializes
			// through it, so it reflects the clear state at that moment.
			NeverClearedBefore = !StageData.ClearData.IsCleared();
		}

		public CampaignStageData StageData => CampaignStageDataManager.GetStageDataByID(StageId);

		public int StageNumber => StageData.Number;

		public bool NeverClearedBefore { get; private set; }
	}
}
