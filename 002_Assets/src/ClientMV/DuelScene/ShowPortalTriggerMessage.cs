/*
 * Declares the portal message used by silence triggers and presents the rewritten faltine flames
 * trigger. Targets blink, and each condition sub-execution is merged at SilenceStartTime and
 * removed from the execution's list. The flames message then plays at the shot's duration.
 */
using ClientMV.Data;
using ClientMV.Presentation;
using EvtaRel;
using EvtaRel.Data;
using Melvezo;
using System.Collections.Generic;
using EvtaRel.Duel.Execution;
using EvtaRel.Duel;

namespace ClientMV.DuelScene
{
    public class ShowPortalTriggerMessage : TriggerPresentationMessageBase
    {
        /// <summary>
        /// Filled by the caller with a duration taken from its own timeline.
        /// </summary>
        public float ConditionPresentationDuration;
    }

    public class FlamesOfTheFaltineTriggerMessage_Remake : TriggerPresentationMessageBase
    {
    }

    public class FlamesOfTheFaltineTriggerShot_Remake : TriggerShotBase
    {
        public FlamesOfTheFaltineTriggerShot_Remake(TriggerPresentationData trigger,
                                                    List<Slot> targets,
                                                    TriggerExecution execution,
                                                    Duel duel) : base(trigger)
        {
            var timing = trigger.TriggerTiming;
            var silenceTime = timing["SilenceStartTime"];

            messages.Add(duration, new TriggerStartEffect
            {
                Trigger = trigger,
                HitBlinkList = targets
            });

            // Walks backwards so that RemoveAt never shifts entries not yet visited. Executions of
            // other kinds stay in the list.
            for (var idx = execution.Executions.Count - 1; idx >= 0; idx--)
            {
                var exec = execution.Executions[idx];
                if (exec is ConditionTriggerExecution)
                {
                    var shot = new PresentationShotFactoryBase.QueryShot(exec, duel);
                    if (shot.Query())
                        Merge(shot.Shot, silenceTime);
                    // The entry is removed whether or not the query found a shot for it.
                    execution.Executions.RemoveAt(idx);
                }
            }

            messages.Add(duration, new FlamesOfTheFaltineTriggerMessage_Remake
            {
                Targets = targets,
                Trigger = trigger,
            });

            duration += trigger.Duration;
        }
    }
}
