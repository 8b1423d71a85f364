/*
 * Holds two shots. One plays blink, slot, thorn-damage and debuff stages on the targets and folds
 * in game executions. The other only folds in condition executions at the silence time.
 */
using ClientMV.Data;
using EvtaRel.Duel;
using EvtaRel.Duel.Execution;
using System.Collections.Generic;

namespace ClientMV.DuelScene
{
    public class KneelTriggerShot : ClientMV.Presentation.TriggerShotBase
    {
        public KneelTriggerShot(TriggerPresentationData trigger, List<Slot> targets,
            Duel duel, List<IExecution> executions) : base(trigger)
        {
            ClientMV.Presentation.TriggerMessage.PlayBlink(messages, duration, trigger, null, targets,
                ClientMV.Presentation.TargetBlinkType.Hit);
            ClientMV.Presentation.TriggerMessage.PlayTimelineWaitForSecond(messages, Timing["SlotStartTime"],
                targets, Prefab["Slot"], Timing["SlotDuration"]);
            ClientMV.Presentation.TriggerMessage.PlayDamaged(messages, Timing["ThornStartTime"], targets,
                trigger.HitData, Prefab["Thron"]);
            ClientMV.Presentation.TriggerMessage.PlayPrefab(messages, Timing["DebuffStartTime"], targets,
                Prefab["Debuff"]);

            // Every execution is merged at the same offset, trigger.Duration, and the returned
            // time is unused, so they all start together.
            foreach (var execution in executions)
            {
                Merge(execution, duel, trigger.Duration);
            }
            
            // The caller's list is empty once this constructor returns.
            executions.Clear();
        }
    }
    
    public class KneelSilenceTriggerShot : ClientMV.Presentation.TriggerShotBase
    {
        public KneelSilenceTriggerShot(TriggerPresentationData trigger, Duel duel, 
            List<ConditionTriggerExecution> ctes) : base(trigger)
        {
            var timing = trigger.TryGetTriggerTiming("SilenceStartTime", 0.00f);
            
            // Return values are dropped, so each condition execution starts at SilenceStartTime,
            // or at 0 when that key is missing.
            foreach (var cte in ctes)
            {
                Merge(cte, duel, timing);
            }
            
            duration += trigger.Duration;
        }
    }
}
