/*
 * Blinks the target slots with an effect blink while BuffTriggerMessage applies its presentation
 * to the same slots. Both are queued at the current time, and the running time then grows by
 * trigger.Duration.
 */
using ClientMV.Data;
using ClientMV.Presentation;
using System.Collections.Generic;

namespace ClientMV.DuelScene
{
    public class BuffTargetsTriggerShot : TriggerShotBase
    {
        public BuffTargetsTriggerShot(TriggerPresentationData trigger, Slot from, List<Slot> targets) : base(trigger)
        {
            messages.Add(duration, new TriggerStartEffect() { From = from, Trigger = trigger, EffectBlinkList = targets });
            messages.Add(duration, new BuffTriggerMessage() { From = from, Trigger = trigger, Targets = targets });
            duration = duration + trigger.Duration;
        }
    }
}
