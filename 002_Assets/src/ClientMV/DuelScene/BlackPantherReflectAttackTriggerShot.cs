/*
 * Plays a reflection start message first, then the source card's melee attack, whose hit
 * dispatches the reflect-attack message. The attack uses a clone of the default melee motion data,
 * with the clone's return wait set from the trigger's WaitDuration. The attack is queued once the
 * running time reaches AttackStartTime.
 */
using ClientMV.Data;
using ClientMV.Presentation;
using System.Collections.Generic;
using System.Reflection;

namespace ClientMV.DuelScene
{
    public class BlackPantherReflectAttackTriggerShot : TriggerShotBase
    {

        public BlackPantherReflectAttackTriggerShot(TriggerPresentationData trigger, Slot from, List<Slot> targets, List<Leader> leaderTargets,int fromID,string fromName) : base(trigger)
        {
            var timing = trigger.TriggerTiming;

            messages.Add(duration, new BlackPanterStartReflectionMessage() { From = from, Trigger = trigger});

            // 타격 시점 조절 및 원상복귀를 위한 clone용
            var newMeleeAttack = DB.PresentationDataRepository.Data.DefaultCombatMotionData.MeleeAttackData.Clone();
            var newReturn = newMeleeAttack.Return;

            // 타격 시점 조절
            var returnType = newReturn.GetType();
            // The property is looked up by name, so renaming ReturnWaitDuration makes GetProperty
            // return null and the SetValue call below throw.
            PropertyInfo ReturnWaitDuration = returnType.GetProperty("ReturnWaitDuration");
            var returnDuration = timing["WaitDuration"];
            ReturnWaitDuration.SetValue(newReturn, returnDuration);

            // 타격 시점 만큼 time 증가
            duration = duration + timing["AttackStartTime"];

            // The target ID is the first target slot's SlotEnum value when any slot is hit. It is
            // -1 when only leaders are hit, and stays 0 when both lists are empty.
            int targetID = 0;
            if (targets.Count != 0)
            {
                targetID = (int)targets[0].SlotEnum;
            }
            else if (leaderTargets.Count != 0)
            {
                targetID = -1;
            }

            // 공격 실행
            BlackPantherReflectAttackTriggerMessage onAttackMessage = new BlackPantherReflectAttackTriggerMessage() {
                From = from,
                Targets = targets,
                LeaderTargets = leaderTargets,
                Trigger = trigger,
                MeleeAttack = newMeleeAttack
            };

            // The reflect message is not queued on its own. OnHitAction dispatches it, so its
            // effects start when the melee hit lands rather than at a fixed time.
            CharacterMeleeAttackMessage attackMessage = new CharacterMeleeAttackMessage()
            {
                CardID = fromID,
                PresentationData = newMeleeAttack,
                TargetSlotEnum = targetID,
                OnHitAction = () =>
                {
                    onAttackMessage.Dispatch();
                },
                ShowRedBlink = false,
            };

            

            messages.Add(duration, attackMessage);

            // The motion's phases are read from the clone and added in order. For example,
            // backstep 0.2 + advance 0.3 + return wait 0.5 + return 0.4 adds 1.4 after
            // AttackStartTime.
            duration = duration + newMeleeAttack.Backstep.BackstepDuration;
            duration = duration + newMeleeAttack.Advance.AdvanceDuration;
            duration = duration + newMeleeAttack.Return.ReturnWaitDuration;
            duration = duration + newMeleeAttack.Return.ReturnDuration;
        }
    }
}
