using EvtaRel.Data;
using ClientMV.Data;
using ClientMV.Presentation;
using System.Collections.Generic;

namespace ClientMV.DuelScene
{
    /// <summary>
    /// Schedules the hit blink and the trigger message together. It then waits until the last
    /// staggered target has been hit.
    /// </summary>
    public class UmarTriggerShot : TriggerShotBase
    {
        public UmarTriggerShot(TriggerPresentationData trigger, Slot from, List<Slot> targets) : base(trigger)
        {
            var timing = trigger.TriggerTiming;
            messages.Add(duration, new TriggerStartEffect
            {
                From = from,
                HitBlinkList = targets,
                Trigger = trigger
            });
            messages.Add(duration, new UmarTriggerMessage
            {
                From = from,
                Trigger = trigger,
                Targets = targets
            });
            // The first target waits HitStartTime and each later one adds EachTargetDelay. Three
            // targets with values of 1.0 and 0.2 give 1.0 + 0.4 + 0.1 = 1.5.
            duration += timing["HitStartTime"] + timing["EachTargetDelay"] * (targets.Count - 1) + 0.1f;
        }
    }
}
