/*
 * Debug action that places a cosmic cube condition on one given slot, gated only by IsDebugUsable.
 * Process reserves a new condition id and settles the shard count. It then queues SetSlotCondition
 * and after it the condition's own add-time executions.
 */
using System.Collections.Generic;
using EvtaRel.Duel.Execution;
using Newtonsoft.Json;

namespace EvtaRel.Duel.Action
{
    public class CreateCosmicCubeScript : DuelActionBase
    {

        [JsonProperty]
        private readonly SlotEnum slotEnum;
        [JsonProperty]
        private readonly int shardCount;
        public CreateCosmicCubeScript(PlayerNo playerNo, SlotEnum slotEnum_, int shardCount_ = 0) : base(playerNo)
        {
            this.slotEnum = slotEnum_;
            this.shardCount = shardCount_;
        }
        public override bool Validate(Duel duel)
        {
            return duel.IsDebugUsable;
        }
        public override List<IExecution> Process(Duel duel)
        {
            var ret = new List<IExecution>();
            int conditionId = duel.GetNextConditionId();
            // A shardCount of 0 means unset, so the count comes from DuelCalculator for this
            // player at duel.ResourceTurn; a value such as 3 is used as-is.
            var count = this.shardCount != 0 ? this.shardCount : DuelCalculator.GetCurrentShardCount(duel, this.playerNo, duel.ResourceTurn);
            // No emptiness or lock check is made, unlike DropCosmicCubeScript.Validate, and the
            // fourth argument is true where the drop scripts pass false.
            var condition = new CosmicCubeCondition(-1, conditionId, count, true, DropCosmicCube.CubeState.Dropped);
            ret.Add(new SetSlotCondition(slotEnum, condition));
            ret.AddRange(condition.ProcessAddCondition(duel, slotEnum));
            return ret;
        }
    }
}
