/*
 * Queues a handler that removes the execution's condition from the first target's slot. The shot
 * adds no duration of its own.
 */
using System.Collections.Generic;
using ClientMV.Data;
using ClientMV.Presentation;
using EvtaRel.Duel.Execution;
using UnityEngine;

namespace ClientMV.DuelScene
{
	public class StunningVisualEffectsRemoveShot : TriggerShotBase
	{
		public StunningVisualEffectsRemoveShot(TriggerPresentationData trigger, List<Slot> targets, bool showBomb, ConditionTriggerExecution execution) : base(trigger)
		{
            messages.Add(duration, new RemoveSlotConditionHandler { ConditionId = execution.ConditionId, SlotEnum = targets[0].SlotEnum });
        }		
	}
}
