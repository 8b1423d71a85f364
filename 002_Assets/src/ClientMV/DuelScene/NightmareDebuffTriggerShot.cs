/*
 * Shows the source's start effect with a hit blink on the targets alongside
 * NightmareDebuffTriggerMessage for the same slots. The running time then grows by
 * trigger.Duration.
 */
using ClientMV.Data;
using ClientMV.Presentation;
using System.Collections.Generic;

namespace ClientMV.DuelScene
{
    public class NightmareDebuffTriggerShot : TriggerShotBase
    {
        public NightmareDebuffTriggerShot(TriggerPresentationData trigger, Slot from, List<Slot> targets) : base(trigger)
        {
            messages.Add(duration, new TriggerStartEffect() { From = from, Trigger = trigger, HitBlinkList = targets });
            messages.Add(duration, new NightmareDebuffTriggerMessage() { From = from, Trigger = trigger, Targets = targets });
            duration = duration + trigger.Duration;
        }
    }
}
