/*
 * Builds a trigger shot in which the source attacks each target in turn, using the shared
 * "Trigger_MeleeSwordLegacy" melee data. Messages are keyed by a running duration. A start effect
 * blinks every target first. Then, for each target, a melee animation starts, and the hit message
 * follows once backstep and advance have played.
 */
using System.Collections.Generic;
using EvtaRel.Data;
using ClientMV.Data;
using static ClientMV.Data.DB;
using ClientMV.Presentation;

namespace ClientMV.DuelScene
{
    public class AbsorbingManCarlCreelTriggerShot : TriggerShotBase
    {
        public AbsorbingManCarlCreelTriggerShot(TriggerPresentationData trigger, Slot from, List<Slot> targets, string fromName, int fromId) : base(trigger)
        {
            var timing = trigger.TriggerTiming;
            var attackData = CardDataRepository.GetCombatPresentationData("Trigger_MeleeSwordLegacy").MeleeAttackData;

            messages.Add(duration, new TriggerStartEffect
            {
                From = from,
                EffectBlinkList = targets,
                Trigger = trigger
            });
            duration += timing["AttackStartTime"];

            // Trace with a start of d, AttackStartTime 0.5, backstep 0.2, advance 0.3, return 0.4,
            // FloatingMsgDelay 0.6 and two targets: the attacks fall at d+0.5 and d+1.4, the hits
            // at d+1.0 and d+1.9, and the shot ends at d+2.5. An empty list adds only
            // AttackStartTime.
            for(int i = 0; i < targets.Count; ++i)
            {
                var target = targets[i];
                var animationMessage = new CharacterMeleeAttackMessage
                {
                    CardID = fromId,
                    PresentationData = attackData,
                    TargetSlotEnum = target.SlotEnum,
                    ShowRedBlink = false
                };
                messages.Add(duration, animationMessage);
                duration += attackData.Backstep.BackstepDuration;
                duration += attackData.Advance.AdvanceDuration;

                messages.Add(duration, new AbsorbingManTriggerMessage
                {
                    From = from,
                    Target = target,
                    Trigger = trigger
                });

                // The last target waits FloatingMsgDelay instead of the return time. Every earlier
                // target adds the return time before the next attack starts.
                if(i == targets.Count - 1)
                {
                    duration += timing["FloatingMsgDelay"];
                }
                else
                {
                    duration += attackData.Return.ReturnDuration;
                }
            }
        }
    }
}
