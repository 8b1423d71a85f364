/*
 * Plays a token-summon trigger. The start effect comes first, then each pre-merge execution is
 * chained after the one before it, then the summon message plays once they have all run, and
 * finally the trigger's own duration is added.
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
    public class AgamottoSummonTokenTriggerMessage : TriggerPresentationMessageBase
    {
    }

    public class AgamottoSummonTokenTriggerShot : TriggerShotBase
    {
        public AgamottoSummonTokenTriggerShot(TriggerPresentationData trigger, Slot from, List<Slot> targets,
            List<IExecution> preMerge, Duel duel) : base(trigger)
        {
            messages.Add(duration, new TriggerStartEffect {From = from, Trigger = trigger});

            foreach (var execution in preMerge)
            {
                // Each merge starts at the time returned by the previous one. With an empty list,
                // the summon message lands at the same time as the start effect.
                duration = Merge(execution, duel, duration);
            }

            messages.Add(duration, new AgamottoSummonTokenTriggerMessage
            {
                From = from,
                Targets = targets,
                Trigger = trigger
            });

            duration += trigger.Duration;
        }
    }
}
