/*
 * Plays the start effect on the source slot together with NightNurseHealNearbyTriggerMessage for
 * the target slots. Both start at the current time, and the running time then grows by
 * trigger.Duration.
 */
using ClientMV.Data;
using ClientMV.Presentation;
using System.Collections.Generic;

namespace ClientMV.DuelScene
{
    public class NightNurseHealNearbyTriggerShot : TriggerShotBase
    {
        public NightNurseHealNearbyTriggerShot(TriggerPresentationData trigger, Slot from, List<Slot> targets) : base(trigger)
        {
            messages.Add(duration, new TriggerStartEffect() { From = from, Trigger = trigger });
            messages.Add(duration, new NightNurseHealNearbyTriggerMessage() { From = from, Trigger = trigger, Targets = targets });
            duration = duration + trigger.Duration;
        }
    }
}
