/*
 * Condition that, once added to a character, sets that character's ExileAfterKnockOut flag to
 * true. Clone rebuilds it from its two ids.
 */
using EvtaRel.Duel.Execution;
using System.Collections.Generic;
using Melvezo;

namespace EvtaRel.Duel
{
    public class ExileAfterKnockoutCondition : Condition
    {

        /// <summary>
        /// 기절시 바로 소지품 카드로 추방시키는 효과
        /// </summary>
        public ExileAfterKnockoutCondition(int sourceCardId, int conditionId)
            : base(sourceCardId, conditionId)
        {
        }

        public override List<IExecution> ProcessAddCondition(Duel duel, int id)
        {
            List<IExecution> executions = new List<IExecution>();
            // The flag is set on the holder id passed in, not on the source card.
            executions.Add(new SetCharacterFlag(id, CharacterFlag.ExileAfterKnockOut, true));
            return executions;
        }

        public override object Clone()
        {
            return new ExileAfterKnockoutCondition(SourceCardId, ConditionId);
        }
    }
}
