/*
 * Builds the combat shot for a trigger aimed at leaders, and moves its timing so the attack starts
 * at the trigger's AttackStartTime instead of at its Duration.
 */
using System.Collections.Generic;
using System.Linq;
using ClientMV.Data;
using ClientMV.Presentation;
using EvtaRel;
using EvtaRel.Duel;
using EvtaRel.Duel.Execution;
using Melvezo;

namespace ClientMV.DuelScene
{
    public class AbominationAttackTriggerShot : CombatTriggerShotBase
    {
        public AbominationAttackTriggerShot(TriggerPresentationData trigger
            , Slot from, List<Leader> targets) : base(trigger, from, targets)
        {
            //쏘는 딜레이 추가
            var startTime = trigger.Duration;
            // Only the gap between the two values is added. For example, AttackStartTime 1.5 with
            // Duration 1.0 adds 0.5; an AttackStartTime below Duration makes this negative and
            // shortens the shot.
            this.duration += trigger.TriggerTiming["AttackStartTime"] - startTime;
        }
        protected override CombatPresentationData GetCombatPresentationData()
        {
            return GetData(CombatDataType.Leader);
        }
    }
}
