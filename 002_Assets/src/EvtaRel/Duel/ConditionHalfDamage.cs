/*
 * Condition that halves the damage a character receives when attacked. It announces itself with an
 * Add trigger when applied. On each attack it rewrites the damage through the ref parameter and
 * queues an Activate trigger. On trigger removal it hands off to ConditionFactory to build the
 * removal executions.
 */
using System.Collections.Generic;
using EvtaRel.Data;
using EvtaRel.Duel.Execution;
using JetBrains.Annotations;
using Newtonsoft.Json;


namespace EvtaRel.Duel
{
    public class HalfDamageCondition : Condition
    {
        public HalfDamageCondition(int sourceCardId, int conditionId) : base(sourceCardId, conditionId)
        {
        }

        public override List<IExecution> ProcessAddCondition(Duel duel, int id)
        {
            return new List<IExecution>
            {
                ConditionFactory.CreateConditionTriggerExecution(duel, SourceCardId, ConditionId, id, ConditionStatus.Add)
            };
        }
        
        public override List<IExecution> ProcessAttacked(Duel duel, int id, int? attackerId, AttackedType attackedType, ref int damage)
        {
            var executions = new List<IExecution>();

            // The result is written back through ref, so the caller sees the reduced value; the
            // 0.5 factor is applied by DuelCalculator, which decides how odd values round.
            damage = DuelCalculator.MultiplyDecimal(damage, 0.5m);

            var triggerExecution = ConditionFactory.CreateConditionTriggerExecution(
                duel, SourceCardId, ConditionId, id, ConditionStatus.Activate);
            // Wraps the trigger with HasBattleLog set to the text "False", the form bool.ToString
            // produces, so this activation is flagged as having no battle log entry.
            triggerExecution = new ConditionTriggerExecution(
                triggerExecution, new Dictionary<string, string> {{ParamType.HasBattleLog.ToString(), false.ToString()}});
            executions.Add(triggerExecution);
            return executions;
        }

        public override List<IExecution> ProcessRemoveTriggerCondition(Duel duel, int id)
        {
            var executions = new List<IExecution>();
            executions.AddRange(ConditionFactory.CreateRemoveConditionExecution(duel, id, this));
            return executions;
        }

        public override object Clone()
        {
            return new HalfDamageCondition(SourceCardId, ConditionId);
        }
    }
}
