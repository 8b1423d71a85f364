/*
 * Queues a start effect from an optional source slot and a SimpleRandomAttackWithIntervalMessage.
 * It then adds a length that grows by one EffectInterval for each target after the first.
 */
using System.Collections.Generic;
using ClientMV.Data;
using Melvezo;
using ClientMV.Presentation;
using Sirenix.OdinInspector;
using UnityEngine;

namespace ClientMV.DuelScene {
public class SimpleRandomAttackWithIntervalMessage : TriggerPresentationMessageBase
{
}

public class GammaRayWarningTriggerShot : TriggerShotBase
{
    public GammaRayWarningTriggerShot(TriggerPresentationData trigger, List<Slot> targets, Slot from = null)
        : base(trigger)
    {
        var timing = trigger.TriggerTiming;

        messages.Add(duration, new TriggerStartEffect
        {
            From = from,
            Trigger = trigger
        });

        messages.Add(duration, new SimpleRandomAttackWithIntervalMessage
        {
            Targets = targets,
            Trigger = trigger,
            From = from
        });

        // Example: EffectStartTime 0.5, EffectInterval 0.2, EffectDuration 1 and 3 targets give
        // 0.5 + 2 × 0.2 + 1 = 1.9. With an empty list the interval term becomes negative.
        duration +=
                    timing["EffectStartTime"]
                   + (targets.Count - 1) * timing["EffectInterval"]
                   + timing["EffectDuration"];
    }
}
}
