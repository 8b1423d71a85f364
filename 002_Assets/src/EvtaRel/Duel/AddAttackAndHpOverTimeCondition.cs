/*
 * EveryTurn condition whose gains accumulate. Adding it emits only the trigger display. Each time
 * the turn-begin phase ends, attack and HP rise by AttackEnhance and HpEnhance.
 */
using System.Collections.Generic;
using EvtaRel.Duel.Execution;
using Newtonsoft.Json;

namespace EvtaRel.Duel
{
    /// <summary>
    /// 턴이 시작될 때마다 공격력과 HP 가 AttackEnhance/HpEnhance 만큼 오른다 (오른 값은 남는다).
    /// </summary>
    public class AddAttackAndHpOverTimeCondition : Condition
    {
        [JsonProperty]
        public readonly int AttackEnhance;
        [JsonProperty]
        public readonly int HpEnhance;
        [JsonProperty]
        public readonly bool ShowEnhance;

        [JsonConstructor]
        public AddAttackAndHpOverTimeCondition(int sourceCardId, int conditionId, int attackEnhance, int hpEnhance, bool showEnhance)
            : base(sourceCardId, conditionId, null, ConditionType.EveryTurn)
        {
            AttackEnhance = attackEnhance;
            HpEnhance = hpEnhance;
            ShowEnhance = showEnhance;
        }

        public override List<IExecution> ProcessAddCondition(Duel duel, int id)
        {
            // No stat change happens on add. The first gain comes at the next end of a turn-begin
            // phase.
            return new List<IExecution> { ConditionFactory.CreateConditionTriggerExecution(duel, SourceCardId, ConditionId, id, ConditionStatus.Add) };
        }

        /// <summary>
        /// DuelActionEndTurnBeginPhase calls this for every character carrying the condition,
        /// whoever controls it. With AttackEnhance 1, three such phases give +3 attack.
        /// </summary>
        public override List<IExecution> ProcessEndTurnBeginPhase(Duel duel, int id)
        {
            var executions = new List<IExecution>();
            executions.AddRange(DuelCalculator.CreateAttackEnhanceExecutions(duel, id, AttackEnhance, ShowEnhance));
            executions.AddRange(DuelCalculator.CreateHpEnhanceExecutions(duel, id, HpEnhance));
            return executions;
        }

        public override object Clone()
        {
            // ElapsedTurn and ProcessTurn are copied so the clone keeps the condition's turn
            // progress.
            return new AddAttackAndHpOverTimeCondition(SourceCardId, ConditionId, AttackEnhance, HpEnhance, ShowEnhance) { ElapsedTurn = ElapsedTurn, ProcessTurn = ProcessTurn };
        }
    }
}
