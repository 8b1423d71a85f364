/*
 * Hit-blinks the targets, shows a groggy effect on the source and starts
 * WinterSoldierBoomTriggerMessage_Remake together. The running time then grows by trigger.Duration
 * plus one EachTargetDelay per target. For example, 1.0 + 0.2 × 3 targets = 1.6.
 */
using ClientMV.Data;
using ClientMV.Presentation;
using System.Collections.Generic;

namespace ClientMV.DuelScene
{
    public class WinterSoldierBoomTriggerShot_Remake : TriggerShotBase
    {
        public WinterSoldierBoomTriggerShot_Remake(TriggerPresentationData trigger, Slot from, List<Slot> targets) : base(trigger)
        {
            var timing = trigger.TriggerTiming;

            messages.Add(duration, new TriggerStartEffect() { From = from, Trigger = trigger, HitBlinkList = targets });
            messages.Add(duration, new TriggerGroggyEffect() { From = from, Trigger = trigger });
            messages.Add(duration, new WinterSoldierBoomTriggerMessage_Remake() { From = from, Targets = targets, Trigger = trigger });
            duration = duration + trigger.Duration + (timing["EachTargetDelay"] * targets.Count);
        }
    }
}
