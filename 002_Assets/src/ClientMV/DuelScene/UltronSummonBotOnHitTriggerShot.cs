/*
 * Presents a bot summon on hit. A start effect comes first, the pre-merge executions are chained
 * from SummonStartTime onward, and the summon message and the trigger's duration follow.
 */
using System.Collections.Generic;
using ClientMV.Data;
using ClientMV.Presentation;
using EvtaRel;
using EvtaRel.Data;
using EvtaRel.Duel;
using EvtaRel.Duel.Execution;

namespace ClientMV.DuelScene
{
    public class UltronSummonBotOnHitTriggerMessage : TriggerPresentationMessageBase
    {
    }

    public class UltronSummonBotOnHitTriggerShot : TriggerShotBase
    {
        public UltronSummonBotOnHitTriggerShot(TriggerPresentationData trigger, Slot from, List<Slot> targets,
            List<IExecution> preMergeExecutions, Duel duel) : base(trigger)
        {
            messages.Add(duration, new TriggerStartEffect {Trigger = trigger, From = from});

            // The summon offset is added to duration itself, so the merges and everything after
            // them are pushed back by it.
            duration += trigger.TriggerTiming["SummonStartTime"];
            foreach (var execution in preMergeExecutions)
            {
                duration = Merge(execution, duel, duration);
            }

            messages.Add(duration, new UltronSummonBotOnHitTriggerMessage
            {
                From = from,
                Targets = targets,
                Trigger = trigger
            });

            duration += trigger.Duration;
        }
    }
}
