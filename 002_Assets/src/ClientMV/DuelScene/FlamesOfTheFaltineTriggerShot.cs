/*
 * Queues the Flames of the Faltine trigger presentation. The target hit-blink start effect and the
 * main trigger message begin together at the current offset, and the shot then takes a single
 * configured total length.
 */
using ClientMV.DuelScene;
using ClientMV.Data;
using ClientMV.Presentation;
using System.Collections.Generic;
using EvtaRel.Duel.Execution;
using EvtaRel.Duel;

namespace ClientMV.DuelScene
{
    /// <summary>
    /// 트리거 프레젠테이션
    /// </summary>
    public class FlamesOfTheFaltineTriggerShot : TriggerShotBase
    {
        public FlamesOfTheFaltineTriggerShot(TriggerPresentationData trigger, List<DuelScene.Slot> targets, TriggerExecution execution, Duel duel)
            : base(trigger)
        {
            Dictionary<string, float> timing = trigger.TriggerTiming;
            //타겟 먼저
            messages.Add(duration,
                new TriggerStartEffect
                {
                    Trigger = trigger,
                    HitBlinkList = targets,
                }
            );

            //본체
            messages.Add(duration,
               new FlamesOfTheFaltineTriggerMessage
               {
                   Targets = targets,
                   Trigger = trigger,
               }
           );
            // Only the TotalDuration key is read, and the dictionary indexer throws if the
            // trigger's timing table lacks it.
            duration += timing["TotalDuration"];
        }
    }
}
