/*
 * Bleeding is a damage-over-time condition with no duration and the EveryTurn type. Adding or
 * removing it only emits trigger executions. The damage comes from ProcessEndTurnBeginPhase, which
 * deals Damage from the source card to the holder each time that phase is processed for it.
 */
using System.Collections.Generic;
using EvtaRel.Duel.Execution;
using Newtonsoft.Json;

namespace EvtaRel.Duel
{
    /// <summary>
    /// 출혈: 턴이 시작될 때마다 Damage 를 받는다.
    /// </summary>
    public class BleedingCondition : Condition
    {
        [JsonProperty]
        public readonly int Damage;

        [JsonConstructor]
        public BleedingCondition(int sourceCardId, int conditionId, int damage)
            : base(sourceCardId, conditionId, null, ConditionType.EveryTurn)
        {
            Damage = damage;
        }

        public override List<IExecution> ProcessAddCondition(Duel duel, int id)
        {
            return new List<IExecution> { ConditionFactory.CreateConditionTriggerExecution(duel, SourceCardId, ConditionId, id, ConditionStatus.Add) };
        }

        public override List<IExecution> ProcessEndTurnBeginPhase(Duel duel, int id)
        {
            // The damage is credited to the card that applied the bleeding and is typed
            // AttackedType.Debuff.
            return DuelCalculator.CreateDamageExecutions(duel, SourceCardId, id, Damage, true, AttackedType.Debuff, true);
        }

        public override List<IExecution> ProcessRemoveCondition(Duel duel, int id)
        {
            return new List<IExecution> { ConditionFactory.CreateConditionTriggerExecution(duel, SourceCardId, ConditionId, id, ConditionStatus.Remove) };
        }

        public override object Clone()
        {
            // Clone carries over both turn counters along with Damage.
            return new BleedingCondition(SourceCardId, ConditionId, Damage) { ElapsedTurn = ElapsedTurn, ProcessTurn = ProcessTurn };
        }
    }
}
