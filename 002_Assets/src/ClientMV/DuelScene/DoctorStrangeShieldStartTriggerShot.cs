/*
 * Blinks the targets and starts DoctorStrangeShieldStartTriggerMessage at the current time. It
 * then merges the given condition trigger executions with the duel and extends the running time by
 * trigger.Duration.
 */
using ClientMV.Data;
using ClientMV.Presentation;
using EvtaRel.Duel;
using EvtaRel.Duel.Execution;
using System.Collections.Generic;

namespace ClientMV.DuelScene
{
    public class DoctorStrangeShieldStartTriggerShot : TriggerShotBase
    {
        public DoctorStrangeShieldStartTriggerShot(TriggerPresentationData trigger, Slot from, List<Slot> targets, List<ConditionTriggerExecution> ctes, Duel duel) : base(trigger)
        {
            messages.Add(duration, new TriggerStartEffect() { From = from, Trigger = trigger, EffectBlinkList = targets });
            messages.Add(duration, new DoctorStrangeShieldStartTriggerMessage() { From = from, Trigger = trigger, Targets = targets });

            // Merging begins at ShieldStartTime. Each Merge's returned time is handed to the next,
            // so the executions are chained in list order.
            var dur = trigger.TriggerTiming["ShieldStartTime"];

            foreach (var cte in ctes)
            {
                dur = Merge(cte, duel, dur);
            }
            duration = duration + trigger.Duration;
        }
    }
}
