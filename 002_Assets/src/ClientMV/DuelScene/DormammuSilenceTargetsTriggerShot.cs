/*
 * Presents a silence trigger on several targets. The targets blink and each condition execution is
 * merged at SilenceStartTime. A portal message appears at its own configured time, and the silence
 * message and the trigger's duration follow.
 */
using System.Collections.Generic;
using ClientMV.Data;
using ClientMV.Presentation;
using EvtaRel.Duel.Execution;
using EvtaRel;
using EvtaRel.Data;
using EvtaRel.Duel;

namespace ClientMV.DuelScene
{
    public class DormammuSilenceTargetsTriggerMessage : TriggerPresentationMessageBase
    {
    }

    public class DormammuSilenceTargetsTriggerShot : TriggerShotBase
    {
        public DormammuSilenceTargetsTriggerShot(TriggerPresentationData trigger,
                                                 Slot from,
                                                 List<Slot> targets,
                                                 List<ConditionTriggerExecution> ctes,
                                                 Duel duel) : base(trigger)
        {
            messages.Add(duration, new TriggerStartEffect {From = from, Trigger = trigger, HitBlinkList = targets});

            var timing = trigger.TriggerTiming;
            var silenceTime = timing["SilenceStartTime"];
            foreach (var cte in ctes)
            {
                // The return values are ignored, so these merges all overlap from the same start
                // time and leave duration unchanged.
                Merge(cte, duel, silenceTime);
            }
            
            // ConditionPresentationDuration receives duration as it stands here. The merges above
            // never assign it, so this is the shot's starting duration.
            messages.Add(timing["PortalAppearStartTime"], new ShowPortalTriggerMessage
            {
                Targets = targets,
                Trigger = trigger,
                ConditionPresentationDuration = duration
            });

            messages.Add(duration, new DormammuSilenceTargetsTriggerMessage
            {
                From = from,
                Targets = targets,
                Trigger = trigger
            });

            duration += trigger.Duration;
        }
    }
}
