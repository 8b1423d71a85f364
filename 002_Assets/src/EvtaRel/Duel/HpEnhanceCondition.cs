/*
 * A character condition whose add and remove steps mirror each other. Adding it yields an Add
 * trigger record plus DuelCalculator's HP-enhance executions for +HpEnhance. Removing it yields a
 * Remove trigger record plus the same call with -HpEnhance. Clone copies ElapsedTurn and
 * ProcessTurn, so the copy keeps the same turn progress.
 */
using System.Collections.Generic;
using EvtaRel.Duel.Execution;
using Newtonsoft.Json;

namespace EvtaRel.Duel
{
    /// <summary>
    /// 걸려 있는 동안 HP 를 HpEnhance 만큼 바꾸는 상태. 풀리면 되돌린다.
    /// </summary>
    public class HpEnhanceCondition : Condition
    {
        [JsonProperty]
        public readonly int HpEnhance;

        [JsonConstructor]
        public HpEnhanceCondition(int sourceCardId, int conditionId, int hpEnhance, int? duration = null)
            : base(sourceCardId, conditionId, duration)
        {
            HpEnhance = hpEnhance;
        }

        public override List<IExecution> ProcessAddCondition(Duel duel, int id)
        {
            var executions = new List<IExecution>();
            executions.Add(ConditionFactory.CreateConditionTriggerExecution(duel, SourceCardId, ConditionId, id, ConditionStatus.Add));
            executions.AddRange(DuelCalculator.CreateHpEnhanceExecutions(duel, id, HpEnhance));
            return executions;
        }

        public override List<IExecution> ProcessRemoveCondition(Duel duel, int id)
        {
            var executions = new List<IExecution>();
            executions.Add(ConditionFactory.CreateConditionTriggerExecution(duel, SourceCardId, ConditionId, id, ConditionStatus.Remove));
            // Because HpEnhance is readonly, removal passes the negation of exactly the value that
            // was added. Example: 3 on add and -3 on remove.
            executions.AddRange(DuelCalculator.CreateHpEnhanceExecutions(duel, id, -HpEnhance));
            return executions;
        }

        public override object Clone()
        {
            return new HpEnhanceCondition(SourceCardId, ConditionId, HpEnhance, Duration) { ElapsedTurn = ElapsedTurn, ProcessTurn = ProcessTurn };
        }
    }
}
