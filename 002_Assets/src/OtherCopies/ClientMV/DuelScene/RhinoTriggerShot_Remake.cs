/*
 * Plays the start effect on the source, then once the running time reaches SlotBreakStartTime,
 * queues BreakSlotTriggerMessage for the locked slots. The running time ends at that break start.
 */
using ClientMV.Data;
using ClientMV.Presentation;
using System.Collections.Generic;

namespace ClientMV.DuelScene
{
    public class RhinoTriggerShot_Remake : TriggerShotBase
    {

        public RhinoTriggerShot_Remake(TriggerPresentationData trigger, Slot from, List<Slot> lockSlotList) : base(trigger)
        {
            messages.Add(duration, new TriggerStartEffect() { From = from, Trigger = trigger });
            duration = duration + trigger.TriggerTiming["SlotBreakStartTime"];
            messages.Add(duration, new BreakSlotTriggerMessage() { Trigger = trigger, Targets = lockSlotList });
        }
    }
}
