/*
 * Plays the source's start effect, hit-blinking the targets, together with
 * SandManDebuffTriggerMessage for the same slots. The running time then grows by trigger.Duration.
 */
using ClientMV.Data;
using ClientMV.Presentation;
using System.Collections.Generic;

namespace ClientMV.DuelScene
{
    public class SandManDebuffTriggerShot : TriggerShotBase
    {
        public SandManDebuffTriggerShot(TriggerPresentationData trigger, Slot from, List<Slot> targets) : base(trigger)
        {
            messages.Add(duration, new TriggerStartEffect() { From = from, Trigger = trigger, HitBlinkList = targets });
            messages.Add(duration, new SandManDebuffTriggerMessage() { From = from, Trigger = trigger, Targets = targets });
            duration = duration + trigger.Duration;
        }
    }
}
