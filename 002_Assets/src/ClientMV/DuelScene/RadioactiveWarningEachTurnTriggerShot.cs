/*
 * Hit-blinks the target slots and plays RadioactiveWarningEachTurnTriggerMessage on them at the
 * current time, with no source slot. The running time then grows by trigger.Duration.
 */
using ClientMV.Data;
using ClientMV.Presentation;
using System.Collections.Generic;

namespace ClientMV.DuelScene
{
    public class RadioactiveWarningEachTurnTriggerShot : TriggerShotBase
    {
        public RadioactiveWarningEachTurnTriggerShot(TriggerPresentationData trigger, List<Slot> targets) : base(trigger)
        {
            messages.Add(duration, new TriggerStartEffect() { HitBlinkList = targets, Trigger = trigger });
            messages.Add(duration, new RadioactiveWarningEachTurnTriggerMessage() { Trigger = trigger, Targets = targets });
            duration = duration + trigger.Duration;
        }
    }
}
