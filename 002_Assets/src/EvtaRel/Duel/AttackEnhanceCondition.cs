/*
 * A character condition that shifts attack by a fixed amount for as long as it is held. Adding it
 * emits an Add trigger execution and an attack change of +AttackEnhance. Removing it emits a
 * Remove trigger and -AttackEnhance, so an add followed by a remove requests changes that cancel
 * out. Clone copies the readonly settings and both turn counters.
 */
using System.Collections.Generic;
using EvtaRel.Duel.Execution;
using Newtonsoft.Json;

namespace EvtaRel.Duel
{
    /// <summary>
    /// 걸려 있는 동안 공격력을 AttackEnhance 만큼 바꾸는 상태. 풀리면 되돌린다.
    /// </summary>
    public class AttackEnhanceCondition : Condition
    {
        [JsonProperty]
        public readonly int AttackEnhance;

        /// <summary>
        /// 공격력 변화량을 연출에 보여줄지
        /// </summary>
        [JsonProperty]
        public readonly bool ShowEnhance;

        [JsonConstructor]
        public AttackEnhanceCondition(int sourceCardId, int conditionId, int? duration, int attackEnhance, bool showEnhance = true)
            : base(sourceCardId, conditionId, duration)
        {
            AttackEnhance = attackEnhance;
            // ShowEnhance is passed to every attack change, for both the add and the remove.
            ShowEnhance = showEnhance;
        }

        public override List<IExecution> ProcessAddCondition(Duel duel, int id)
        {
            var executions = new List<IExecution>();
            executions.Add(ConditionFactory.CreateConditionTriggerExecution(duel, SourceCardId, ConditionId, id, ConditionStatus.Add));
            // For example, AttackEnhance 2 requests +2 on add and -2 on remove. A negative
            // AttackEnhance acts as a reduction that removal gives back.
            executions.AddRange(DuelCalculator.CreateAttackEnhanceExecutions(duel, id, AttackEnhance, ShowEnhance));
            return executions;
        }

        public override List<IExecution> ProcessRemoveCondition(Duel duel, int id)
        {
            var executions = new List<IExecution>();
            executions.Add(ConditionFactory.CreateConditionTriggerExecution(duel, SourceCardId, ConditionId, id, ConditionStatus.Remove));
            // The negated amount reverses the change requested when the condition was added.
            executions.AddRange(DuelCalculator.CreateAttackEnhanceExecutions(duel, id, -AttackEnhance, ShowEnhance));
            return executions;
        }

        public override object Clone()
        {
            // ElapsedTurn and ProcessTurn are copied so duration progress survives cloning.
            // ConditionTargetList is not copied.
            return new AttackEnhanceCondition(SourceCardId, ConditionId, Duration, AttackEnhance, ShowEnhance) { ElapsedTurn = ElapsedTurn, ProcessTurn = ProcessTurn };
        }
    }
}
