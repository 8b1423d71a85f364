/*
 * Shows a multi-target fire trigger whose length grows with the number of targets. The length is
 * computed from the timing table instead of the trigger's duration.
 */
using ClientMV.Data;
using ClientMV.Presentation;
using System.Collections.Generic;

namespace ClientMV.DuelScene
{
    public class ShouLaoTriggerMessage : TriggerPresentationMessageBase
    {
    }

    public class ShouLaoTriggerShot : TriggerShotBase
    {
        public ShouLaoTriggerShot(
            TriggerPresentationData trigger,
            Slot from, List<Slot> targets) : base(trigger)
        {
            messages.Add(duration, new TriggerStartEffect
            {
                From = from,
                Trigger = trigger,
                HitBlinkList = targets,
            });
            messages.Add(duration, new ShouLaoTriggerMessage()
            {
                From = from,
                Trigger = trigger,
                Targets = targets,
            });

            var timing = trigger.TriggerTiming;
            // With FireStartTime 0.5, HitDelay 0.2, EachTargetDelay 0.1 and three targets this
            // adds 0.5+0.2+0.2=0.9, and the next line adds LastHitAfterDelay; an empty target list
            // makes the per-target term negative.
            duration += timing["FireStartTime"] + timing["HitDelay"] +
                timing["EachTargetDelay"] * (targets.Count - 1);
            duration += timing["LastHitAfterDelay"];
        }
    }
}
