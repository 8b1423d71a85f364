/*
 * Adds one message that attaches the given slot condition to the slot, at the current duration.
 */
using EvtaRel.Duel;
using EvtaRel;
using ClientMV.Presentation;

namespace ClientMV.DuelScene
{
	public class SetSlotConditionShot: PresentationShotBase {
		public SetSlotConditionShot(
			SlotEnum slotEnum,
			SlotCondition slotCondition)
		{
			messages.Add(duration, new SetSlotConditionMessage {
				SlotEnum = slotEnum,
				Condition = slotCondition
			});

		}
	}
}
