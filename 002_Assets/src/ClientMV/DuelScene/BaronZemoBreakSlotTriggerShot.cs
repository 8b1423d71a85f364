/*
 * Schedules three messages at the current time: the start effect, a groggy effect on the source
 * slot, and BaronZemoBreakSlotTriggerMessage with the target slots. The running time then moves
 * forward by the trigger's configured duration.
 */
using ClientMV.Data;
using ClientMV.Presentation;
using System.Collections.Generic;

namespace ClientMV.DuelScene
{
    public class BaronZemoBreakSlotTriggerShot : TriggerShotBase
    {

        public BaronZemoBreakSlotTriggerShot(TriggerPresentationData trigger, Slot from, List<Slot> targets) : base(trigger)
        {
            messages.Add(duration, new TriggerStartEffect() { From = from, Trigger = trigger });

            messages.Add(duration, new TriggerGroggyEffect() { From = from, Trigger = trigger });

            messages.Add(duration, new BaronZemoBreakSlotTriggerMessage() { From = from, Trigger = trigger, Targets = targets });

            duration = duration + trigger.Duration;
        }
    }
}
