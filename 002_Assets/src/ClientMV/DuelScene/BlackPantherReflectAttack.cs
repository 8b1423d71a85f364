/*
 * Turns a reflect trigger into a melee attack made by the source card. The shot first queues a
 * reflection-start message. It then copies the default melee data, overrides its return wait with
 * the trigger's WaitDuration, and schedules the attack after AttackStartTime. The attack's hit
 * callback dispatches the reflect message that carries the slot and leader targets, and each
 * attack phase is added to the shot's duration.
 */
using ClientMV.Data;
using ClientMV.Presentation;
using Melvezo;
using System.Collections.Generic;

namespace ClientMV.DuelScene
{
    using static ClientMV.Data.DB;
    /// <summary>
    /// 트리거 공격 프리젠테이션에 대한 메시지입니다.
    /// </summary>
    public class BlackPantherReflectAttackTriggerMessage : TriggerPresentationMessageBase
    {
        public List<Leader> LeaderTargets;
        public MeleeAttack MeleeAttack;
    }

    public class BlackPanterStartReflectionMessage : TriggerPresentationMessageBase
    {
    }

    public class BlackPantherReflectAttackTriggerShot : TriggerShotBase
    {
        public BlackPantherReflectAttackTriggerShot(TriggerPresentationData trigger, Slot from, List<Slot> targets, List<Leader> leaderTargets, int fromID, string fromName) : base(trigger)
        {
            var triggerTiming = trigger.TriggerTiming;
            messages.Add(duration, new BlackPanterStartReflectionMessage
            {
                From = from,
                Trigger = trigger
            });

            var attackerPresentationData = PresentationDataRepository.Data.DefaultCombatMotionData.MeleeAttackData.Clone();
            System.Type type = attackerPresentationData.Return.GetType();
            // ReturnWaitDuration is found by name at run time, so if that property is renamed or
            // removed, propertyInfo is null and SetValue throws.
            var propertyInfo = type.GetProperty("ReturnWaitDuration");
            float waitDuration = triggerTiming["WaitDuration"];
            propertyInfo.SetValue(attackerPresentationData.Return, waitDuration);

            duration += triggerTiming["AttackStartTime"];
            // The target index is the first slot target's SlotEnum as an int. It is -1 when there
            // are no slot targets but some leaders, and it stays 0 when both lists are empty; both
            // lists must be non-null.
            int slot = 0;
            if(targets.Count != 0)
                slot = (int)targets[0].SlotEnum;
            else if(leaderTargets.Count != 0)
                slot = -1;
            var onAttackMessage = new BlackPantherReflectAttackTriggerMessage
            {
                From = from,
                Targets = targets,
                LeaderTargets = leaderTargets,
                Trigger = trigger,
                MeleeAttack = attackerPresentationData
            };

            var msg = new CharacterMeleeAttackMessage
            {
                CardID = fromID,
                PresentationData = attackerPresentationData,
                TargetSlotEnum = slot,
                OnHitAction = () =>
                {
                    // The reflect message is not queued on the timeline; it is dispatched only
                    // when the melee attack reports a hit.
                    onAttackMessage.Dispatch(null);
                },
                ShowRedBlink = false
            };

            messages.Add(duration, msg);

            // Duration sums backstep, advance, the overridden return wait and return time. For
            // example, a 0.3 wait with phases of 0.2, 0.4 and 0.5 adds 1.4 after AttackStartTime.
            duration += attackerPresentationData.Backstep.BackstepDuration;
            duration += attackerPresentationData.Advance.AdvanceDuration;
            duration += attackerPresentationData.Return.ReturnWaitDuration;
            duration += attackerPresentationData.Return.ReturnDuration;
        }
    }
}
