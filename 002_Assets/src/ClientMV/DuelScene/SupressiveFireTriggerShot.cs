/*
 * Hit-blinks the targets and starts SupressiveFireTriggerMessage at the current time. It then
 * merges the condition trigger executions with the duel and extends the running time by
 * trigger.Duration.
 */
using ClientMV.Data;
using ClientMV.Presentation;
using EvtaRel.Duel;
using EvtaRel.Duel.Execution;
using System.Collections.Generic;

namespace ClientMV.DuelScene
{
    public class SupressiveFireTriggerShot : TriggerShotBase
    {
        public SupressiveFireTriggerShot(TriggerPresentationData trigger, List<Slot> targets, List<ConditionTriggerExecution> ctes, Duel duel) : base(trigger)
        {
            messages.Add(duration, new TriggerStartEffect() { Trigger = trigger, HitBlinkList = targets });
            messages.Add(duration, new SupressiveFireTriggerMessage() { Trigger = trigger, Targets = targets });

            // Merging starts at DebuffStartTime. The time each Merge returns feeds the next call,
            // so an empty list merges nothing.
            var dur = trigger.TriggerTiming["DebuffStartTime"];

            foreach (var cte in ctes)
            {
                dur = Merge(cte, duel, dur);
            }
            duration = duration + trigger.Duration;
        }
    }
}
