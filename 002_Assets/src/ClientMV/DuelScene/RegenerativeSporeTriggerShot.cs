/*
 * Queues the Regenerative Spore trigger. The targets get the effect-style blink rather than the
 * hit blink, the main message starts at the same offset, and the shot's length ends at the
 * configured heal start time.
 */
using ClientMV.DuelScene;
using ClientMV.Data;
using ClientMV.Presentation;
using System.Collections.Generic;
using EvtaRel.Duel;

namespace ClientMV.DuelScene
{
    public class RegenerativeSporeTriggerMessage : TriggerPresentationMessageBase
    {
    }

    /// <summary>
    /// 트리거 프레젠테이션 - 재생의 포자
    /// </summary>
    public class RegenerativeSporeTriggerShot : TriggerShotBase
    {
        public RegenerativeSporeTriggerShot(TriggerPresentationData trigger, List<DuelScene.Slot> targets)
            : base(trigger)
        {
            Dictionary<string, float> timing = trigger.TriggerTiming;
            //타겟 먼저
            messages.Add(duration,
                new TriggerStartEffect
                {
                    Trigger = trigger,
                    EffectBlinkList = targets,
                }
            );

            //본체
            messages.Add(duration,
               new RegenerativeSporeTriggerMessage
               {
                   Targets = targets,
                   Trigger = trigger,
               }
           );

            // HealStartTime is the only timing key read, so whatever is queued after this shot is
            // scheduled from the moment healing begins.
            duration += timing["HealStartTime"];
        }
    }
}
