/*
 * Queues a start effect that blinks the targets and a quake message, both at the current time. It
 * then merges, at SilenceStartTime, the shot of each condition execution whose Query succeeds, and
 * lengthens the shot by trigger.Duration.
 */
using System.Collections.Generic;
using ClientMV.Data;
using ClientMV.Presentation;
using EvtaRel;
using EvtaRel.Duel;
using EvtaRel.Duel.Execution;
using Melvezo;

namespace ClientMV.DuelScene
{
    public class QuakeTriggerMessage : TriggerPresentationMessageBase
    {
    }

    ///<summary>
    /// 퀘이크
    ///</summary>
    public class QuakeTriggerShot : TriggerShotBase
    {
        public QuakeTriggerShot(TriggerPresentationData trigger, Slot from, List<Slot> targets, List<ConditionTriggerExecution> ctes, Duel duel)
            : base(trigger)
        {
            messages.Add(duration, new TriggerStartEffect { From = from, EffectBlinkList = targets, Trigger = trigger });
            messages.Add(duration, new QuakeTriggerMessage { From = from, Targets = targets, Trigger = trigger });

            // All condition shots start together at this offset, and the results of Merge are
            // ignored, so they do not change this shot's length.
            float shotDuration = trigger.TriggerTiming["SilenceStartTime"];
            foreach (var cte in ctes)
            {
                var queryShot = new PresentationShotFactoryBase.QueryShot(cte, duel);
                if (queryShot.Query())
                    Merge(queryShot.Shot, shotDuration);
            }

            duration += trigger.Duration;
        }
    }
}
