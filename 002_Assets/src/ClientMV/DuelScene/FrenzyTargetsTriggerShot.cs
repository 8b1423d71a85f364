/*
 * Schedules a stat boost on the other slots. The source is dropped from the targets, and the rest
 * get an effect blink. The frenzy message type from the Drax shot is reused with only the target
 * list and no source. Duration stops at IncreseStatusStartTime.
 */
using System.Collections.Generic;
using ClientMV.Data;
using ClientMV.Presentation;
using ClientMV.Sound;
using EvtaRel.Data;

namespace ClientMV.DuelScene
{
    public class FrenzyTargetsTriggerShot : TriggerShotBase
    {
        public FrenzyTargetsTriggerShot(
            TriggerPresentationData trigger,
            Slot from,
            List<Slot> targets) : base(trigger)
        {
            var timing = trigger.TriggerTiming;

            // This removes the source from the caller's own list object, so the caller sees the
            // shorter list afterwards; if from is not in the list, nothing changes.
            targets.Remove(from);
            
            messages.Add(duration, new TriggerStartEffect
            {
                From = from, // Slot型
                EffectBlinkList = targets,
                Trigger = trigger // TriggerPresentationData型
            });

            messages.Add(duration, new DraxFranzyTriggerMessage
            {
                Trigger = trigger, // TriggerPresentationData型
                Targets = targets
            });

            duration += timing["IncreseStatusStartTime"];
        }
    }
}
