/*
 * Plays the silence trigger and folds in the condition trigger executions that apply. A start
 * effect and the trigger message begin together. Each execution is then turned into a shot through
 * a query and merged at the silence start time taken from the timing table. The shot ends after
 * the trigger's duration.
 */
using ClientMV.Data;
using ClientMV.Presentation;
using Melvezo;
using System.Collections.Generic;

namespace ClientMV.DuelScene
{
    public class EbonyMawSlienceTriggerMessage : TriggerPresentationMessageBase
    {
    }

    public class EbonyMawSlienceTriggerShot : TriggerShotBase
    {
        public EbonyMawSlienceTriggerShot(
            Slot from, List<Slot> targets, 
            TriggerPresentationData trigger, 
            List<global::EvtaRel.Duel.Execution.ConditionTriggerExecution> ctes,
            global::EvtaRel.Duel.Duel duel) : base(trigger)
        {
            messages.Add(duration, new TriggerStartEffect
            {
                From = from,
                HitBlinkList = targets,
            });

            messages.Add(duration, new EbonyMawSlienceTriggerMessage()
            {
                From = from,
                Targets = targets,
                Trigger = trigger,
            });

            // Read once and shared by every merged execution, so they all start at the same time.
            float slienceStartTime = trigger.TriggerTiming["SlienceStartTime"];
            {
                foreach (var cte in ctes)
                {
                    var query = new PresentationShotFactoryBase.QueryShot(cte, duel);
                    // Executions whose query returns false yield no shot and are skipped.
                    if (query.Query())
                    {
                        Merge(query.Shot, slienceStartTime);
                    }
                }
            }

            duration += trigger.Duration;
        }
    }
}
