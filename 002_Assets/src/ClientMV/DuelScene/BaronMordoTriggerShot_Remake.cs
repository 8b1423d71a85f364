/*
 * Queues the start effect, a leader hit blink on the target leaders and
 * BaronMordoTriggerMessage_Remake at the same time. The message carries the trigger's prefab and
 * timing tables. The shot's running time then grows by trigger.Duration, so anything merged after
 * starts once this effect is over.
 */
using ClientMV.Data;
using ClientMV.Presentation;
using System.Collections.Generic;

namespace ClientMV.DuelScene
{
    public class BaronMordoTriggerShot_Remake : TriggerShotBase
    {
        public BaronMordoTriggerShot_Remake(TriggerPresentationData trigger, Slot from, List<Leader> targets) : base(trigger)
        {
            messages.Add(duration, new TriggerStartEffect() { From = from, Trigger = trigger });
            messages.Add(duration, new TriggerStartLeaderEffect() { Trigger = trigger, HitBlinkList = targets });
            messages.Add(duration, new BaronMordoTriggerMessage_Remake() { From = from, LeaderTargets = targets, Prefab = trigger.TriggerPrefab, Timing = trigger.TriggerTiming });
            duration = duration + trigger.Duration;
        }
    }
}
