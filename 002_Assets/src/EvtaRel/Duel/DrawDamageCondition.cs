/*
 * An every-turn condition with no duration that carries a DrawCount. Its end-turn hook returns no
 * executions. Clone copies the source card id, the condition id and DrawCount.
 */
using System.Collections.Generic;
using EvtaRel.Duel.Execution;

namespace EvtaRel.Duel
{
    public class DrawDamageCondition : Condition
    {
		public DrawDamageCondition(int sourceCardId, int conditionId, int drawCount) 
            : base(sourceCardId, conditionId, null, ConditionType.EveryTurn)
        {
            DrawCount = drawCount;
        }

		public int DrawCount { get; set; } 

		public override List<IExecution> ProcessEndTurnBeginPhase(Duel duel, int id)
        {
            List<IExecution> result = new List<IExecution>();

			return result;
        }

		public override object Clone()
        {
            return new DrawDamageCondition(SourceCardId, ConditionId, DrawCount);
        } 
    }
}
