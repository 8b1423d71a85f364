/*
 * Defines two Clea shield shots. The start shot queues an effect-blinking start effect and a
 * shield-start message over the target slots. It then folds each condition trigger execution into
 * the timeline through Merge, beginning at ShieldStartTime, and finally advances by the trigger's
 * duration. The second shot queues only a message carrying one condition ID.
 */
using ClientMV.Data;
using ClientMV.Presentation;
using EvtaRel;
using EvtaRel.Duel;
using EvtaRel.Duel.Execution;
using System.Collections.Generic;

namespace ClientMV.DuelScene
{
    public class CleaShieldStartTriggerMessage : TriggerPresentationMessageBase
    {
    }

    public class CleaShieldStartTriggerShot : TriggerShotBase
    {
        public CleaShieldStartTriggerShot(TriggerPresentationData trigger, Slot from, List<Slot> targets, List<ConditionTriggerExecution> ctes, Duel duel) : base(trigger)
        {
            messages.Add(duration, new TriggerStartEffect
            {
                From = from,
                Trigger = trigger,
                EffectBlinkList = targets
            });

            messages.Add(duration, new CleaShieldStartTriggerMessage
            {
                From = from,
                Trigger = trigger,
                Targets = targets
            });

            float calculatedDuration = trigger.TriggerTiming["ShieldStartTime"];
            foreach (var cte in ctes)
            {
                // Each Merge call starts from the time the previous call returned, so the
                // executions are chained in list order.
                calculatedDuration = Merge(cte, duel, calculatedDuration);
            }

            duration += trigger.Duration;
        }
    }


    public class CleaShieldShotMessage : TriggerPresentationMessageBase
    {
        public int ConditionID;
    }

    public class CleaShieldShot : TriggerShotBase
    {
        /// <summary>
        /// Adds its message at the current duration and never advances duration afterwards.
        /// </summary>
        public CleaShieldShot(TriggerPresentationData trigger, Slot from, List<Slot> targets, int conditionID) : base(trigger)
        {
            messages.Add(duration, new CleaShieldShotMessage
            {
                From = from,
                Trigger = trigger,
                Targets = targets,
                ConditionID = conditionID
            });
        }
    }
}
