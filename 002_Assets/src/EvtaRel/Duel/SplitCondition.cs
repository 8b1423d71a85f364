/*
 * Marker condition with no hooks of its own; Clone rebuilds it from its source card id and
 * condition id.
 */
namespace EvtaRel.Duel
{
    public class SplitCondition : Condition
    {
        public SplitCondition(int sourceCardId, int conditionId)
            : base(sourceCardId, conditionId)
        {
        }

        public override object Clone()
        {
            return new SplitCondition(SourceCardId, ConditionId);

        }
    }
}
