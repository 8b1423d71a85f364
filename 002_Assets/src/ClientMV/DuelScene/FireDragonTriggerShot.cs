/*
 * Schedules a breath attack. A start effect blinks the targets. After HitStartTime the breath
 * message is queued with the same targets. The tail is stretched by one EachTargetDelay per
 * target, so more targets mean a longer shot.
 */
using System.Collections.Generic;
using ClientMV.Data;
using EvtaRel;
using ClientMV.Presentation;
using EvtaRel.Data;
using DG.Tweening;
using UnityEngine;

namespace ClientMV.DuelScene
{
    public class BreatheFireMessage : TriggerPresentationMessageBase
    {
    }

    public class FireDragonTriggerShot : TriggerShotBase
    {
        public FireDragonTriggerShot(TriggerPresentationData trigger,
            Slot from,
            List<Slot> targets) : base(trigger)
        {
            messages.Add(duration, new TriggerStartEffect
            {
                From = from,
                Trigger = trigger,
                HitBlinkList = targets
            });

            duration += trigger.TriggerTiming["HitStartTime"];
            
            messages.Add(duration, new BreatheFireMessage
            {
                From = from,
                Trigger = trigger,
                Targets = targets
            });

            // Example: HitStartTime 0.4, EachTargetDelay 0.15 and four targets end the shot at 0.4
            // + 0.6 = 1.0.
            duration += targets.Count * trigger.TriggerTiming["EachTargetDelay"];
        }
    }
}
