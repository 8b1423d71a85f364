/*
 * Condition that raises attack and HP on the card with the given id while the condition is
 * attached. Adding it emits a trigger display and positive attack and HP enhancements. Removing it
 * emits the same steps with the values negated, so the two cancel. For example, with AttackEnhance
 * 2 and HpEnhance 3, adding gives +2 attack and +3 HP, and removing gives -2 and -3.
 */
using System.Collections.Generic;
using EvtaRel.Duel.Execution;
using Newtonsoft.Json;

namespace EvtaRel.Duel
{
    /// <summary>
    /// 걸려 있는 동안 공격력과 HP 를 함께 올리는 상태. 풀리면 되돌린다.
    /// </summary>
    public class AddAttackAndHpCondition : Condition
    {
        [JsonProperty]
        public readonly int AttackEnhance;
        [JsonProperty]
        public readonly int HpEnhance;
        [JsonProperty]
        public readonly bool ShowEnhance;

        [JsonConstructor]
        public AddAttackAndHpCondition(int sourceCardId, int conditionId, int attackEnhance, int hpEnhance, bool showEnhance)
            : base(sourceCardId, conditionId)
        {
            AttackEnhance = attackEnhance;
            HpEnhance = hpEnhance;
            ShowEnhance = showEnhance;
        }

        public override List<IExecution> ProcessAddCondition(Duel duel, int id)
        {
            var executions = new List<IExecution>();
            executions.Add(ConditionFactory.CreateConditionTriggerExecution(duel, SourceCardId, ConditionId, id, ConditionStatus.Add));
            // ShowEnhance is passed only to the attack enhancement. The HP call takes no such
            // argument.
            executions.AddRange(DuelCalculator.CreateAttackEnhanceExecutions(duel, id, AttackEnhance, ShowEnhance));
            executions.AddRange(DuelCalculator.CreateHpEnhanceExecutions(duel, id, HpEnhance));
            return executions;
        }

        public override List<IExecution> ProcessRemoveCondition(Duel duel, int id)
        {
            var executions = new List<IExecution>();
            executions.Add(ConditionFactory.CreateConditionTriggerExecution(duel, SourceCardId, ConditionId, id, ConditionStatus.Remove));
            executions.AddRange(DuelCalculator.CreateAttackEnhanceExecutions(duel, id, -AttackEnhance, ShowEnhance));
            executions.AddRange(DuelCalculator.CreateHpEnhanceExecutions(duel, id, -HpEnhance));
            return executions;
        }

        public override object Clone()
        {
            // ElapsedTurn and ProcessTurn are copied so the clone keeps the condition's turn
            // progress.
            return new AddAttackAndHpCondition(SourceCardId, ConditionId, AttackEnhance, HpEnhance, ShowEnhance) { ElapsedTurn = ElapsedTurn, ProcessTurn = ProcessTurn };
        }
    }
}
