/*
 * Stops a character from moving while the condition holds. Adding the condition queues the add
 * trigger, sets CanNotMove, and then queues a SetSlotCharacterChanged step for the same id.
 * Removing it mirrors this with the remove trigger and the flag cleared. Unlike the attack-only
 * condition, both paths also mark the slot's character as changed.
 */
using System.Collections.Generic;
using EvtaRel.Duel.Execution;

namespace EvtaRel.Duel
{
    public class CanNotMoveCondition : Condition
    {
        public CanNotMoveCondition(int sourceCardId, int conditionId, int? duration)
            : base(sourceCardId, conditionId, duration)
        {
        }

        //条件付与処理
        public override List<IExecution>ProcessAddCondition(Duel duel, int id)
        {
            List<IExecution> executions = new List<IExecution>();
            executions.Add(ConditionFactory.CreateConditionTriggerExecution(
                duel, this.SourceCardId, this.ConditionId, id, ConditionStatus.Add));
            executions.Add(new SetCharacterFlag(id, CharacterFlag.CanNotMove, true));
            // This step is queued after the flag step, so in list order the slot is marked changed
            // only once CanNotMove already holds its new value.
            executions.Add(new SetSlotCharacterChanged(id));

            return executions;
        }

        //条件離脱処理
        public override List<IExecution> ProcessRemoveCondition(Duel duel, int id)
        {
            List<IExecution> executions = new List<IExecution>();
            executions.Add(ConditionFactory.CreateConditionTriggerExecution(
                duel, this.SourceCardId, this.ConditionId, id, ConditionStatus.Remove));
            executions.Add(new SetCharacterFlag(id, CharacterFlag.CanNotMove, false));
            executions.Add(new SetSlotCharacterChanged(id));

            return executions;
        }

        //クローン作成
        public override object Clone()
        {
            return (CanNotMoveCondition)this.MemberwiseClone();
        }
    }
}
