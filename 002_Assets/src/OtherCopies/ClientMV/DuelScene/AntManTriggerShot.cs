/*
 * Schedules the hit blink and the trigger's own message together at the current duration, both
 * over the same targets.
 */
using EvtaRel.Data;
using ClientMV.Data;
using System.Collections.Generic;
using ClientMV.Presentation;

namespace ClientMV.DuelScene
{
    public class AntManTriggerShot : TriggerShotBase
    {
        public AntManTriggerShot(TriggerPresentationData trigger, Slot from, List<Slot> targets) : base(trigger)
        {
            var timing = trigger.TriggerTiming;
            messages.Add(duration, new TriggerStartEffect
            {
                From = from,
                Trigger = trigger,
                HitBlinkList = targets
            });
            messages.Add(duration, new AntManTriggerMessage
            {
                From = from,
                Targets = targets,
                Trigger = trigger
            });

            // The wait is the sum of eight timing phases in order: start, scale, scale hold, up,
            // up hold, down, down hold and return scale. If each were 0.2, the shot would add 1.6.
            duration += timing["EffectStartTime"] + timing["ScaleDuration"] + timing["ScaleHoldTime"];
            duration += timing["UpDuration"] + timing["UpHoldTime"] + timing["DownDuration"] + timing["DownHoldTime"];
            duration += timing["ReturnScaleDuration"];
        }
    }
}
