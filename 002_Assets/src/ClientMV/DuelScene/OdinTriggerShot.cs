/*
 * Queues the start effect and Odin message. After SlotRepairStartTime it replays each child of the
 * trigger execution through Merge, one after another, then adds AfterRepairDelay.
 */
using System.Collections.Generic;
using System.Linq;
using ClientMV.Data;
using ClientMV.Presentation;
using EvtaRel.Data;
using EvtaRel.Duel.Execution;

namespace ClientMV.DuelScene
{
	//造物者：奧丁
	public class OdinTriggerMessage : TriggerPresentationMessageBase
	{
	}
	//造物者 修復敵方有香甜或傷口的士兵槽。
	public class OdinTriggerShot : UnrolledShotBase
	{
		public OdinTriggerShot(TriggerPresentationData trigger, Slot from, List<Slot> targets, TriggerExecution execution, EvtaRel.Duel.Duel duel) : base(trigger)
		{
			var misc = trigger.TriggerTiming;

			messages.Add(duration, new TriggerStartEffect
			{
				From = from,
				Trigger = trigger
			});

			messages.Add(duration, new OdinTriggerMessage
			{
				From = from,
				Trigger = trigger,
				Targets = targets
			});

			duration += misc["SlotRepairStartTime"];

			foreach (var executionChild in execution.Executions)
			{
                // Each Merge starts at the time returned by the previous one, so the children play
                // one after another.
                duration = Merge(executionChild, duel, duration);
            }

			// If Executions is empty, the shot is just SlotRepairStartTime plus AfterRepairDelay.
			duration += misc["AfterRepairDelay"];
        }
	}
}
