/*
 * Blinks the targets as an effect, shakes them with the trigger's HitData, and plays a Start
 * prefab at their pivot. It then merges the condition executions in order, starting at
 * ShieldStartTime.
 */
using System.Collections.Generic;
using ClientMV.AssetBundle;
using ClientMV.Data;
using ClientMV.Domain;
using ClientMV.Presentation;
using UnityEngine;
using EvtaRel.Duel;
using EvtaRel.Duel.Execution;

namespace ClientMV.DuelScene
{
    public class SeraphimsShieldTriggerShot : TriggerShotBase
    {
        public SeraphimsShieldTriggerShot(TriggerPresentationData trigger, List<Slot> targets, Duel duel, List<ConditionTriggerExecution> ctes) : base(trigger)
        {
            TriggerMessage.PlayBlink(messages, duration, trigger, null, targets, TargetBlinkType.Effect);
            TriggerMessage.PlayDamaged(messages, Timing["ShakeStartTime"], targets, trigger.HitData, null);
            TriggerMessage.PlayPrefabAt(messages, Timing["EffectStartTime"], targets, Prefab["Start"], Prefab["Pivot"]);

            var setStartTime = trigger.TryGetTriggerTiming("ShieldStartTime");
            // Each Merge is given the time the previous one returned; for example, if one returns
            // 1.4, the next is merged at 1.4. The shot's length stays the trigger's Duration.
            foreach (var cte in ctes)
            {
                setStartTime = Merge(cte, duel, setStartTime);
            }

            duration += trigger.Duration;
        }
    }
}
