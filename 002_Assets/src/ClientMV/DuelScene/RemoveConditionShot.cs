/*
 * Adds one message that removes a condition, by ID, from the character with the given card ID.
 */
using ClientMV.Presentation;
using EvtaRel.Data;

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
