/*
 * Two debug actions that drop cosmic cubes onto slots. The list variant places a cube on every
 * listed slot with no character and zero resource. The single-slot variant rejects the action in
 * Validate unless its slot is empty, has no resource and is unlocked, and Process then drops
 * without further checks. Both reserve a fresh condition id per cube and default the shard count
 * from DuelCalculator at duel.ResourceTurn. Both queue SetSlotCondition before the condition's
 * add-time executions and set AlreadyDropResource once a cube is placed.
 */
using System.Collections.Generic;
using EvtaRel.Duel.Execution;
using Newtonsoft.Json;

namespace EvtaRel.Duel.Action
{


    /// <summary>
    /// Places a cube on each qualifying slot; slots that do not qualify are skipped rather than
    /// failing the action.
    /// </summary>
    public class DropCosmicCubeListScript : DuelActionBase
    {

        [JsonProperty] private readonly List<SlotEnum> slotEnumList;
        [JsonProperty] private readonly int shardCount;

        public DropCosmicCubeListScript(PlayerNo playerNo, List<SlotEnum> slotEnumList, int shardCount_ = 0) : base(playerNo)
        {
            this.slotEnumList = slotEnumList;
            this.shardCount = shardCount_;
        }

        public override bool Validate(Duel duel)
        {
            return duel.IsDebugUsable;
        }

        public override List<IExecution> Process(Duel duel)
        {
            var ret = new List<IExecution>();

            // Records whether any cube was placed, so the duel flag is added at most once, after
            // all slot executions.
            bool isDropCosmicCube = false;
            foreach (var slotEnum in this.slotEnumList)
            {
                var slot = duel.Battlefield.GetSlot(slotEnum);
                var character = slot.GetCharacter();
                // A locked slot still qualifies here, unlike in DropCosmicCubeScript.Validate.
                if (character == null && slot.GetResource() == 0)
                {
                    // Each qualifying slot gets its own condition id, so three empty slots reserve
                    // three ids in list order.
                    int conditionId = duel.GetNextConditionId();
                    // A shardCount of 0 means unset: 0 uses the calculator's value for this player
                    // at ResourceTurn, while 4 uses 4.
                    var count = this.shardCount != 0 ? this.shardCount : DuelCalculator.GetCurrentShardCount(duel, this.playerNo, duel.ResourceTurn);
                    var condition = new CosmicCubeCondition(-1, conditionId, count, false, DropCosmicCube.CubeState.Dropped);
                    ret.Add(new SetSlotCondition(slotEnum, condition));
                    ret.AddRange(condition.ProcessAddCondition(duel, slotEnum));
                    isDropCosmicCube = true;
                }
            }

            // With no qualifying slot, the result is an empty list and the flag is not queued.
            if (isDropCosmicCube)
            {
                ret.Add(new SetDuelFlag(DuelFlag.AlreadyDropResource, true));
            }

            return ret;
        }
    }
    
    
    
    /// <summary>
    /// Drops one cube on a fixed slot. All slot checks live in Validate, so Process expects
    /// Validate to have passed.
    /// </summary>
    public class DropCosmicCubeScript : DuelActionBase
    {

        [JsonProperty] private readonly SlotEnum slotEnum;
        [JsonProperty] private readonly int shardCount;

        public DropCosmicCubeScript(PlayerNo playerNo, SlotEnum slotEnum_, int shardCount_ = 0) : base(playerNo)
        {
            this.slotEnum = slotEnum_;
            this.shardCount = shardCount_;
        }

        public override bool Validate(Duel duel)
        {
            if (!duel.IsDebugUsable)
            {
                return false;
            }

            // Each check below rejects on its own: a character, existing resource or a lock on the
            // slot each block the drop.
            var slot = duel.Battlefield.GetSlot(this.slotEnum);
            
            if (slot.GetCharacter() != null)
            {
                return false;
            }
            
            if (slot.HasResource())
            {
                return false;
            }
            
            if (slot.IsLocked())
            {
                return false;
            }

            return true;
        }

        public override List<IExecution> Process(Duel duel)
        {
            var ret = new List<IExecution>();
            // A new condition id is taken on every Process call.
            int conditionId = duel.GetNextConditionId();
            var count = this.shardCount != 0 ? this.shardCount : DuelCalculator.GetCurrentShardCount(duel, this.playerNo, duel.ResourceTurn);
            var condition = new CosmicCubeCondition(-1, conditionId, count, false, DropCosmicCube.CubeState.Dropped);
            ret.Add(new SetSlotCondition(slotEnum, condition));
            ret.AddRange(condition.ProcessAddCondition(duel,slotEnum));
            // The flag is added last, after the condition's own executions.
            ret.Add(new SetDuelFlag(DuelFlag.AlreadyDropResource, true));
            return ret;
        }
    }
}
