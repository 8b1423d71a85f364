/*
 * Attack bonus sized by a stored stack count. Adding the condition raises the holder's attack by
 * AttackEnhance × StackCount in one step, and removing it lowers attack by the same product, so
 * the two calls cancel out only while StackCount is unchanged in between.
 */
using System.Collections.Generic;
using EvtaRel.Duel.Execution;
using Newtonsoft.Json;

namespace EvtaRel.Duel
{
    /// <summary>
    /// 쌓인 수(모집 수, 기절 수 등)만큼 공격력이 AttackEnhance 씩 오르는 상태
    /// </summary>
    public class StackEnhanceCondition : StackCondition
    {
        [JsonProperty]
        public readonly int AttackEnhance;

        [JsonConstructor]
        public StackEnhanceCondition(int sourceCardId, int conditionId, int attackEnhance, int stackCount)
            : base(sourceCardId, conditionId, null)
        {
            AttackEnhance = attackEnhance;
            // StackCount is set after the base constructor, which gets a null duration, so the
            // condition has no turn limit.
            StackCount = stackCount;
        }

        public override List<IExecution> ProcessAddCondition(Duel duel, int id)
        {
            var executions = new List<IExecution>();
            // With no stacks the bonus would be zero, so neither the trigger display nor an
            // enhancement is produced.
            if (StackCount <= 0)
            {
                return executions;
            }
            executions.Add(ConditionFactory.CreateConditionTriggerExecution(duel, SourceCardId, ConditionId, id, ConditionStatus.Add));
            // For example, AttackEnhance 2 with StackCount 3 adds 6.
            executions.AddRange(DuelCalculator.CreateAttackEnhanceExecutions(duel, id, AttackEnhance * StackCount, true));
            return executions;
        }

        public override List<IExecution> ProcessRemoveCondition(Duel duel, int id)
        {
            var executions = new List<IExecution>();
            if (StackCount <= 0)
            {
                return executions;
            }
            executions.Add(ConditionFactory.CreateConditionTriggerExecution(duel, SourceCardId, ConditionId, id, ConditionStatus.Remove));
            // Negating the same product undoes the earlier bonus: 2 × 3 gives -6.
            executions.AddRange(DuelCalculator.CreateAttackEnhanceExecutions(duel, id, -AttackEnhance * StackCount, true));
            return executions;
        }

        public override object Clone()
        {
            return new StackEnhanceCondition(SourceCardId, ConditionId, AttackEnhance, StackCount) { ElapsedTurn = ElapsedTurn, ProcessTurn = ProcessTurn };
        }
    }
}
