/*
 * Removes a slot condition only when the interrupt query returns true. On false, the shot adds
 * nothing and keeps its duration. Otherwise it adds the removal message and extends duration by
 * the query's Duration.
 */
using EvtaRel;
using ClientMV.Presentation;
using EvtaRel.Data;
using Melvezo;

namespace ClientMV.DuelScene
{
	public class RemoveSlotConditionShot: PresentationShotBase {
	
		public RemoveSlotConditionShot(
			SlotEnum slotEnum,
			int conditionId)
		{
			var useShot = new SlotConditionInterruptQuery {
				SlotEnum = slotEnum,
				ConditionId = conditionId
			};
			
			if (!useShot.Query()) return;
			
			messages.Add(duration, new RemoveSlotConditionMessage {
				SlotEnum = slotEnum,
				ConditionId = conditionId
			});

			duration += useShot.Duration;
		}
	}
}
