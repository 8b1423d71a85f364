/*
 * Builds a sword-strike trigger presentation that attacks each target in turn, using one melee
 * attack profile loaded by name. After a start effect and a configured delay, each target gets a
 * melee attack message. The trigger hit message follows once the backstep and advance have played.
 * The running duration threads these steps so the strikes happen one after another.
 */
using ClientMV.DuelScene;
using ClientMV.Data;
using ClientMV.Presentation;
using System.Collections.Generic;
using Melvezo;
using UnityEngine;
using EvtaRel.Duel.Execution;
using EvtaRel.Duel;

namespace ClientMV.DuelScene
{
    using static ClientMV.Data.DB;
    public class StickTriggerMessage : TriggerPresentationMessageBase
    {
        public Slot Target;
    }

    /// <summary>
    /// 트리거 프레젠테이션 - 회오리침의 검
    /// </summary>
    public class StickTriggerShot : TriggerShotBase
    {
        public StickTriggerShot(TriggerPresentationData trigger, DuelScene.Slot from, List<DuelScene.Slot> targets, int fromId, string fromName) : base(trigger)
        {
            // Loaded once and reused for every target, so each strike has the same backstep,
            // advance and return lengths.
            MeleeAttack attack = CardDataRepository.GetCombatPresentationData("Trigger_MeleeSwordLegacy").MeleeAttackData;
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

            duration += timing["AttackStartTime"];

            //본체
            for (int i = 0; i < targets.Count; i++)
            {
                var target = targets[i];

                var attackMessage = new CharacterMeleeAttackMessage
                {
                    CardID = fromId,
                    PresentationData = attack,
                    TargetSlotEnum = (int)target.SlotEnum,
                    ShowRedBlink = false
                };

                messages.Add(duration, attackMessage);

                duration += attack.Backstep.BackstepDuration;
                duration += attack.Advance.AdvanceDuration;

                // The hit is placed after backstep plus advance; for example, 0.2 + 0.3 puts it
                // 0.5 after its attack message.
                messages.Add(duration,
                    new StickTriggerMessage
                    {
                        From = from,
                        Target = target,
                        Trigger = trigger,
                    }
                );

                // The last target adds only 0.1 instead of the return time, so the shot ends
                // shortly after the final hit; with an empty target list, only the start effect
                // and the start delay remain.
                if (i == targets.Count - 1)
                {
                    duration += 0.1f;
                }
                else
                {
                    duration += attack.Return.ReturnDuration;
                }
            }
        }
    }
}
