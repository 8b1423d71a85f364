/*
 * Presents a disarming hit on target slots, then merges the condition executions in sequence.
 * Targets blink as hit, damage lands with the Start prefab at EffectStartTime, and the executions
 * follow from SilenceStartTime.
 */
using EvtaRel;
using EvtaRel.Duel;
using EvtaRel.Duel.Execution;
using System.Collections.Generic;
using ClientMV.Data;
using ClientMV.Presentation;

namespace ClientMV.DuelScene
{
    public class SwiftDisarmingMoveTriggerShot : TriggerShotBase
    {
        public SwiftDisarmingMoveTriggerShot(TriggerPresentationData trigger, List<Slot> targets,
            List<ConditionTriggerExecution> ctes, Duel duel) : base(trigger)
        {
            TriggerMessage.PlayBlink(messages, duration, trigger, null, targets, TargetBlinkType.Hit);
            TriggerMessage.PlayDamaged(messages, Timing["EffectStartTime"], targets, trigger.HitData, Prefab["Start"]);

            var timing = trigger.TryGetTriggerTiming("SilenceStartTime", 0.00f);
            
            // Each Merge returns the start for the next execution. A missing SilenceStartTime
            // starts them at 0.
            foreach (var cte in ctes)
            {
                timing = Merge(cte, duel, timing);
            }
            
            duration += trigger.Duration;
        }
    }
}
