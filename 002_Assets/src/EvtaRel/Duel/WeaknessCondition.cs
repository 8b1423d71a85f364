/*
 * A duel condition that, when added, emits its trigger execution and raises the target's attack by
 * Attack. When removed, it emits the trigger again and lowers attack by the same amount. While it
 * stays on, each hit passing through ProcessAttacked has its damage raised by Percent percent.
 */
using System.Collections.Generic;
using EvtaRel.Duel.Execution;
using Newtonsoft.Json;

namespace EvtaRel.Duel
{
    /// <summary>
    /// 약점: 걸려 있는 동안 공격력이 Attack 만큼 바뀌고, 받는 데미지가 Percent% 더 커진다.
    /// </summary>
    public class WeaknessCondition : Condition
    {
        [JsonProperty]
        public readonly int Percent;
        [JsonProperty]
        public readonly int Attack;

        [JsonConstructor]
        public WeaknessCondition(int sourceCardId, int conditionId, int percent, int attack)
            : base(sourceCardId, conditionId)
        {
            Percent = percent;
            Attack = attack;
        }

        public override List<IExecution> ProcessAddCondition(Duel duel, int id)
        {
            var executions = new List<IExecution>();
            executions.Add(ConditionFactory.CreateConditionTriggerExecution(duel, SourceCardId, ConditionId, id, ConditionStatus.Add));
            // Add passes Attack and remove passes -Attack, so a full add and remove cycle leaves
            // attack where it started.
            executions.AddRange(DuelCalculator.CreateAttackEnhanceExecutions(duel, id, Attack, true));
            return executions;
        }

        public override List<IExecution> ProcessAttacked(Duel duel, int id, int? attackerId, AttackedType attackedType, ref int damage)
        {
            // Integer math truncates the bonus. Damage 30 with Percent 50 becomes 30 + 15 = 45,
            // while damage 15 with Percent 33 gains 495 / 100 = 4, giving 19.
            damage += damage * Percent / 100;
            return new List<IExecution>();
        }

        public override List<IExecution> ProcessRemoveCondition(Duel duel, int id)
        {
            var executions = new List<IExecution>();
            executions.Add(ConditionFactory.CreateConditionTriggerExecution(duel, SourceCardId, ConditionId, id, ConditionStatus.Remove));
            executions.AddRange(DuelCalculator.CreateAttackEnhanceExecutions(duel, id, -Attack, true));
            return executions;
        }

        public override object Clone()
        {
            return new WeaknessCondition(SourceCardId, ConditionId, Percent, Attack) { ElapsedTurn = ElapsedTurn, ProcessTurn = ProcessTurn };
        }
    }
}
