/*
 * Presents the rewritten virus trigger. Targets blink, the condition executions are merged, and
 * the virus message plays at the resulting time.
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
    public class PhalanxVirusTriggerMessage_Remake : TriggerPresentationMessageBase
    {
    }

    public class PhalanxVirusTriggerShot_Remake : TriggerShotBase
    {
        public PhalanxVirusTriggerShot_Remake(TriggerPresentationData trigger,
                      List<Slot> targets, 
                      List<ConditionTriggerExecution> ctes,
                      Duel duel) : base(trigger)
        {
            messages.Add(duration, new TriggerStartEffect {HitBlinkList = targets, Trigger = trigger});

            foreach (var cte in ctes)
            {
                // Every merge is anchored at time zero, and duration keeps only the value returned
                // by the last one. With no condition executions, duration stays unchanged.
                duration = Merge(cte, duel, 0);
            }

            messages.Add(duration, new PhalanxVirusTriggerMessage_Remake {Targets = targets, Trigger = trigger,});

            duration += trigger.Duration;
        }
    }
}
