/*
 * Presents a shield on target slots. Targets blink as an effect, then damage and a start effect
 * play together at EffectStartTime. The condition executions are then merged one after another
 * from ShieldStartTime.
 */
using EvtaRel;
using EvtaRel.Duel;
using EvtaRel.Duel.Execution;
using System.Collections.Generic;
using ClientMV.Data;
using ClientMV.Presentation;
using UnityEngine;

namespace ClientMV.DuelScene
{
    public class SeraphimsShieldTriggerShot : TriggerShotBase
    {
        public SeraphimsShieldTriggerShot(TriggerPresentationData trigger, List<Slot> targets, Duel duel,
            List<ConditionTriggerExecution> ctes) : base(trigger)
        {
            TriggerMessage.PlayBlink(messages, duration, trigger, null, targets, TargetBlinkType.Effect);
            TriggerMessage.PlayDamaged(messages, Timing["EffectStartTime"], targets, trigger.HitData);
            TriggerMessage.PlayPrefabAt(messages, Timing["EffectStartTime"], targets, Prefab["Start"], Prefab["Pivot"]);

            var timing = trigger.TryGetTriggerTiming("ShieldStartTime", 0.00f);
            
            // Each Merge result is the next start. With ShieldStartTime 0.8 and a first result of
            // 1.3, the second execution starts at 1.3. A missing key starts the chain at 0.
            foreach (var cte in ctes)
            {
                timing = Merge(cte, duel, timing);
            }
            
            duration += trigger.Duration;
        }
    }
}
