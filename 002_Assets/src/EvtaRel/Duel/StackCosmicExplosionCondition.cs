/*
 * A player condition that carries only a settable Count, which Json.NET serializes. It passes
 * duration 0 to the base, not null, and overrides no hooks. Clone copies Count and ElapsedTurn.
 */
namespace EvtaRel.Duel
{
    public class StackCosmicExplosionCondition : PlayerCondition
    {
        public StackCosmicExplosionCondition(int sourceId, int conditionId, int count) : base(sourceId, conditionId, 0)
        {
            Count = count;
        }

        [Newtonsoft.Json.JsonProperty]
        public int Count { get; set; }

        public override object Clone()
        {
            var condition = new StackCosmicExplosionCondition(SourceId, ConditionId, Count);
            condition.ElapsedTurn = ElapsedTurn;
            return condition;
        }
    }
}
