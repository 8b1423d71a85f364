/*
 * Taunt condition that announces itself when added and when removed. Each hook looks up the card
 * with the given id and emits one condition-trigger execution aimed at that card's controller,
 * with Add or Remove status. DamageList, a list of int pairs, is held alongside.
 */
using System.Collections.Generic;
using EvtaRel.Duel.Execution;

namespace EvtaRel.Duel
{
    public class BattleLineTauntCondition : Condition
    {
        public BattleLineTauntCondition(int sourceCardId, int conditionId) : base(sourceCardId, conditionId)
        {
            DamageList = new List<KeyValuePair<int, int>>();
        }

        public List<KeyValuePair<int, int>> DamageList { get; set; }

        public override List<IExecution> ProcessAddCondition(Duel duel, int id)
        {
            var executions = new List<IExecution>();
            var desc = duel.FindCardDesc(id);
            executions.Add(ConditionFactory.CreateConditionTriggerExecution(duel, SourceCardId, ConditionId, desc.Controller,
                ConditionStatus.Add));
            return executions;
        }

        public override List<IExecution> ProcessRemoveCondition(Duel duel, int id)
        {
            var executions = new List<IExecution>();
            var desc = duel.FindCardDesc(id);
            executions.Add(ConditionFactory.CreateConditionTriggerExecution(duel, SourceCardId, ConditionId, desc.Controller,
                ConditionStatus.Remove));
            return executions;
        }

        public override object Clone()
        {
            var condition = new BattleLineTauntCondition(SourceCardId, ConditionId);
            // The clone gets the same DamageList instance, not a copy, so changes made through
            // either object show in both.
            condition.DamageList = DamageList;
            return condition;
        }
    }
}
