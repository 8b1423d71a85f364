/*
 * Plays the quake start effect and message, applies every matched condition execution at
 * SilenceStartTime, and lasts the trigger duration.
 */
using System.Collections.Generic;
using EvtaRel.Duel;
using ClientMV.Data;
using ClientMV.Presentation;
using EvtaRel.Duel.Execution;

namespace ClientMV.DuelScene
{
    public class QuakeTriggerShot : TriggerShotBase
    {
        public QuakeTriggerShot(TriggerPresentationData trigger, Slot from, List<Slot> targets, List<ConditionTriggerExecution> ctes, Duel duel)
            : base(trigger)
        {
            messages.Add(duration, new TriggerStartEffect { From = from, EffectBlinkList = targets, Trigger = trigger });
            messages.Add(duration, new QuakeTriggerMessage { From = from, Targets = targets, Trigger = trigger });

            //전체 슬롯 타겟 : -1

            var timing = trigger.TriggerTiming;
            // SilenceStartTime is taken directly from the timing table, not offset by duration.
            float minusBurstTime = timing["SilenceStartTime"];

            foreach (var cte in ctes)
            {
                var shotFactory = new PresentationShotFactoryBase.QueryShot(cte, duel);
                if (shotFactory.Query())
                {
                    // The returned end time is dropped, so these executions overlap the trigger
                    // instead of extending it; executions the factory cannot match are skipped.
                    Merge(shotFactory.Shot, minusBurstTime);
                }
            }

            duration += trigger.Duration;
        }
    }
}
