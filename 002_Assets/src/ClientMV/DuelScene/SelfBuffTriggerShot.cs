/*
 * Buffs the source slot itself. The source is wrapped in a one-element list because
 * BuffTriggerMessage takes its targets as a list. The running time then grows by trigger.Duration.
 */
using ClientMV.Data;
using ClientMV.Presentation;
using System.Collections.Generic;

namespace ClientMV.DuelScene
{

    public class SelfBuffTriggerShot : TriggerShotBase
    {
        public SelfBuffTriggerShot(TriggerPresentationData trigger, Slot from) : base(trigger)
        {
            messages.Add(duration, new TriggerStartEffect() { From = from, Trigger = trigger });
            messages.Add(duration, new BuffTriggerMessage() { Trigger = trigger, Targets = new List<Slot>(new Slot[] { from }) });
            duration = duration + trigger.Duration;
        }
    }
}
