/*
 * Presents one step of a beam trigger. The first step adds a start effect and delays the beam to
 * EffectStartTime, while later steps start the beam at zero. The execution's sub-executions are
 * chained after the beam and then cleared.
 */
using ClientMV.Data;
using ClientMV.Presentation;
using Melvezo;
using System.Collections.Generic;

namespace ClientMV.DuelScene
{
    public class ShuriBeamTriggerShot : TriggerShotBase
    {
        public ShuriBeamTriggerShot(
            TriggerPresentationData trigger,
            Slot from, List<Slot> targets,
            bool isFirst,
            global::EvtaRel.Duel.Execution.TriggerExecution exec,
            global::EvtaRel.Duel.Duel duel) : base(trigger)
        {   
            if (isFirst)
                messages.Add(duration, new TriggerStartEffect
                {
                    From = from,
                    HitBlinkList = targets,
                    Trigger = trigger,
                });

            float timing = isFirst ? trigger.TriggerTiming["EffectStartTime"] : 0;
            messages.Add(timing, new ShuriBeamTriggerMessage()
            {
                From = from,
                Targets = targets,
                Trigger = trigger,
                IsFirst = isFirst,
            });

            foreach (global::EvtaRel.Duel.Execution.IExecution execution in exec.Executions)
                timing = Merge(execution, duel, timing);
            exec.Executions.Clear();

            duration += trigger.Duration;
        }
    }
}
