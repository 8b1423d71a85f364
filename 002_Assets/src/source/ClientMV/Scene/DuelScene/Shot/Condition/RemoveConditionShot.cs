using ClientMV.Point;
using ClientMV.Presentation;
using EvtaRel.Data;
using EvtaRel.Data.DB;
using UI;

namespace ClientMV.DuelScene
{
	public class RemoveConditionShot : PresentationShotBase {
		public RemoveConditionShot(
			int cardId,
			int conditionId)
		{
			messages.Add(duration, new RemoveCharacterConditionMessage {
				CardID = cardId,
				ConditionId = conditionId
			});
		}
	}
}
