/*
 * Schedules a knife throw that reuses the default ranged-attack motion. The start effect and the
 * trigger message go at the current offset, plus a groggy effect on knockouts. After
 * DiamondEffectStartTime a range-attack motion is aimed at the first target. A throw message
 * follows, timed by when that motion fires. The shot ends at the longer of the throw spread or the
 * return motion, plus PostDelay.
 */
using System.Collections.Generic;
using ClientMV.Data;
using ClientMV.Presentation;
using EvtaRel;
using EvtaRel.Data;
using Melvezo;
using DG.Tweening;
using UnityEngine;

namespace ClientMV.DuelScene
{
    using static ClientMV.Data.DB;
    public class DiamondBackTriggerMessage : TriggerPresentationMessageBase
    {
        public float HitEffectStartDelay;
        public Slot Target;
    }

    public class ThrowKnifeMessage : TriggerPresentationMessageBase
    {
    }

    public class DiamondbackTriggerShot : TriggerShotBase
    {
        public DiamondbackTriggerShot(TriggerPresentationData trigger, Slot from, List<Slot> targets, int fromId, TriggerType type) : base(trigger)
        {
            //各タイミングを格納
            var timing = trigger.TriggerTiming;
            var rangeAttack = PresentationDataRepository.Data.DefaultCombatMotionData.RangeAttackData;
            
            messages.Add(duration, new TriggerStartEffect
            {
                From = from,
                Trigger = trigger,
                HitBlinkList = targets
            });
            
            messages.Add(duration, new DiamondBackTriggerMessage
            {
                From = from,
                Trigger = trigger
            });
            
            // The groggy effect is added only when the trigger type is KnockOut, at the same
            // offset as the start effect.
            if (type == TriggerType.KnockOut)
            {
                messages.Add(duration, new TriggerGroggyEffect
                {
                    From = from,
                    Trigger = trigger
                });
            }

            
            duration += timing["DiamondEffectStartTime"];

            // targets[0] is read here, so at least one target is required; an empty list throws
            // after the first messages were already added.
            messages.Add(duration, new CharacterRangeAttackMessage()
            {
                CardID = fromId,
                PresentationData = rangeAttack,
                TargetPosition = targets[0].transform.position
            });
            
            // Backstep time counts only when the motion data enables a backstep; otherwise it is
            // zero.
            float backStepTime = !rangeAttack.Backstep.UseBackstep
                ? 0f
                : rangeAttack.Backstep.BackstepDuration;

            
            // On OnStart the knife leaves right after the backstep, and the tail waits for the
            // longer of the throw spread and return plus fire action. Example: EachTargetDelay 0.2
            // with three targets gives time1 0.7; ReturnDuration 0.3 plus FireActionDuration 0.5
            // gives time2 0.8, so 0.8 is added.
            if (rangeAttack.Advance.FireTiming == FireTiming.OnStart)
            {
                duration += backStepTime;

                messages.Add(duration, new ThrowKnifeMessage
                {
                    From = from,
                    Targets = targets,
                    Trigger = trigger
                });
                
                float time1 = 0.1f + timing.GetOrDefault("EachTargetDelay") * targets.Count;
                float time2 = rangeAttack.Return.ReturnDuration + rangeAttack.Advance.FireActionDuration;

                duration += Mathf.Max(time1, time2);
            }
            else
            {
                // Otherwise the fire action plays out before the throw, so its time goes into the
                // offset first and the tail compares only against the return duration.
                duration += backStepTime;
                duration += rangeAttack.Advance.FireActionDuration;
                
                messages.Add(duration, new ThrowKnifeMessage
                {
                    From = from,
                    Targets = targets,
                    Trigger = trigger
                });
                
                float time1 = 0.1f + timing.GetOrDefault("EachTargetDelay") * targets.Count;
                
                duration += Mathf.Max(time1,rangeAttack.Return.ReturnDuration);
            }

            duration += timing["PostDelay"];
        }
    }
}
