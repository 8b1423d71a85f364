/*
 * Hit-blinks the targets and starts MeteorStrikeTriggerMessage_Remake at the same moment, with no
 * source slot involved. The running time then grows by trigger.Duration.
 */
using ClientMV.Data;
using ClientMV.Presentation;
using System.Collections.Generic;

namespace ClientMV.DuelScene
{
    public class MeteorStrikeTriggerShot_Remake : TriggerShotBase
    {
        public MeteorStrikeTriggerShot_Remake(TriggerPresentationData trigger, List<Slot> targets) : base(trigger)
        {
            messages.Add(duration, new TriggerStartEffect() { Trigger = trigger, HitBlinkList = targets });
            messages.Add(duration, new MeteorStrikeTriggerMessage_Remake() { Trigger = trigger, Targets = targets });
            duration = duration + trigger.Duration;
        }
    }
}
