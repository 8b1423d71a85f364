using EvtaRel.Data;
using ClientMV.Data;
using ClientMV.Presentation;
using System.Collections.Generic;

namespace ClientMV.DuelScene
{
    /// <summary>
    /// Runs without a source slot. It schedules the effect blink and a heal message for the targets
    /// at the same offset, then advances the duration by HealStartTime.
    /// </summary>
    public class RegenerativeSporeTriggerShot : TriggerShotBase
    {
        public RegenerativeSporeTriggerShot(TriggerPresentationData trigger, List<Slot> targets) : base(trigger)
        {
            var timing = trigger.TriggerTiming;
            messages.Add(duration, new TriggerStartEffect
            {
                Trigger = trigger,
                EffectBlinkList = targets
            });
            messages.Add(duration, new RegenerativeSporeTriggerMessage
            {
                Targets = targets,
                Trigger = trigger
            });
            duration += timing["HealStartTime"];
        }
    }
}
