/*
 * Builds the Ant-Man trigger presentation. A start effect that blinks the targets and the main
 * Ant-Man message are both queued at the same starting offset. The shot's length then grows by the
 * sum of the trigger's configured timing phases, so whatever follows waits for the whole
 * animation.
 */
using ClientMV.DuelScene;
using ClientMV.Data;
using ClientMV.Presentation;
using UnityEngine;
using DG.Tweening;
using System.Collections.Generic;
using EvtaRel.Duel;

namespace ClientMV.DuelScene
{
    /// <summary>
    /// Declares no fields of its own; the source, targets and trigger set in the constructor belong
    /// to the base message type.
    /// </summary>
    public class AntManTriggerMessage : TriggerPresentationMessageBase
    {
    }

    /// <summary>
    /// 트리거 프레젠테이션 - 앤트맨
    /// </summary>
    public class AntManTriggerShot : TriggerShotBase
    {
        public AntManTriggerShot(TriggerPresentationData trigger, DuelScene.Slot from, List<DuelScene.Slot> targets)
            : base(trigger)
        {
            Dictionary<string, float> timing = trigger.TriggerTiming;
            //타겟 먼저
            messages.Add(duration,
                new TriggerStartEffect
                {
                    From = from,
                    Trigger = trigger,
                    HitBlinkList = targets,
                }
            );

            //본체
            messages.Add(duration,
               new AntManTriggerMessage
               {
                   From = from,
                   Targets = targets,
                   Trigger = trigger,
               }
            );

            // Every key read here must exist in the trigger's timing table, or the dictionary
            // indexer throws; for example, a start of 0.2, a scale of 0.3 and a hold of 0.5 add
            // 1.0 before the up and down phases.
            duration += timing["EffectStartTime"];
            duration += timing["ScaleDuration"];
            duration += timing["ScaleHoldTime"];

            duration += timing["UpDuration"];
            duration += timing["UpHoldTime"];
            duration += timing["DownDuration"];
            duration += timing["DownHoldTime"];

            duration += timing["ReturnScaleDuration"];
        }
    }
}
