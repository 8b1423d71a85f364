/*
 * A condition with no duration that adds no behaviour of its own; Clone rebuilds it from the two
 * ids.
 */
namespace EvtaRel.Duel
{
    public class MirrorImageCondition : Condition
    {
        public MirrorImageCondition(int sourceCardId, int conditionId)
            : base(sourceCardId, conditionId, null)
        {
        }

        //クローン作成
        public override object Clone()
        {
            return new MirrorImageCondition(SourceCardId, ConditionId);
        }
    }
}
