/*
 * Adds one message that attaches the given condition object to the target card.
 */
using EvtaRel.Duel;
using ClientMV.Presentation;

namespace ClientMV.DuelScene
{
	class SetConditionShot: PresentationShotBase {
		public SetConditionShot(
			Duel duel,
			int targetCardID,
			Condition condition)
		{
			messages.Add(duration, new SetCharacterConditionMessage {
				CardID = targetCardID,
				Condition = condition
			});
		}
	}
}
