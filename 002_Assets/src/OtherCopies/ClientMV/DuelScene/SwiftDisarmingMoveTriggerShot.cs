/*
 * Blinks the targets as a hit, plays damage with the Start prefab at EffectStartTime, and merges
 * the condition executions in order starting at SilenceStartTime.
 */
using System.Collections.Generic;
using ClientMV.AssetBundle;
using ClientMV.Data;
using ClientMV.Domain;
using ClientMV.Presentation;
using UnityEngine;
using EvtaRel.Duel;
using EvtaRel.Duel.Execution;
using EvtaRel;
using IxmeZa;

namespace ClientMV.DuelScene
{
    public class SwiftDisarmingMoveTriggerShot : TriggerShotBase
    {
        public SwiftDisarmingMoveTriggerShot(TriggerPresentationData trigger, List<Slot> targets, List<ConditionTriggerExecution> ctes, Duel duel) : base(trigger)
        {
            TriggerMessage.PlayBlink(messages, duration, trigger, null, targets, TargetBlinkType.Hit);
            TriggerMessage.PlayDamaged(messages, Timing["EffectStartTime"], targets, trigger.HitData, Prefab["Start"]);

            var setStartTime = trigger.TryGetTriggerTiming("SilenceStartTime");
            // Each Merge is given the time the previous one returned. The shot's length is the
            // trigger's Duration regardless of how far the merges run.
            foreach (var cte in ctes)
            {
                setStartTime = Merge(cte, duel, setStartTime);
            }

            duration += trigger.Duration;
        }
    }
}
