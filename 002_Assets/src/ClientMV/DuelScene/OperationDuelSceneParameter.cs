/*
 * Operation-mode duel settings whose StageData is fetched by StageId on every read and left out of
 * JSON, so only the id is stored.
 */
using ClientMV.Data;
using Newtonsoft.Json;

namespace ClientMV.DuelScene
{
	using static ClientMV.Data.DB;
	public class OperationDuelSceneParameter : DuelSceneParameter
	{
		[JsonConstructor]
		public OperationDuelSceneParameter(string myName, string opponentName, int stageId)
			: base(myName, opponentName, stageId)

		{
		}

		[JsonIgnore] public OperationData StageData => OperationDataManager.GetOperationDataByID(StageId);
	}
}
