/*
 * Debug action that drops a cosmic cube on the first slot in slotEnumList that has no character
 * and zero resource. If it finds one, it reserves a condition id and stores a CosmicCubeCondition
 * on that slot. It then appends the condition's add-time executions and sets the
 * AlreadyDropResource flag. If no slot qualifies, it returns an empty list.
 */
using System.Collections.Generic;
using EvtaRel.Duel.Execution;
using Newtonsoft.Json;

namespace EvtaRel.Duel.Action
{
    public class DropCosmicCubeAtEmptySlotScript : DuelActionBase
    {

        [JsonProperty] private readonly List<SlotEnum> slotEnumList;
        [JsonProperty] private readonly int shardCount;

        public DropCosmicCubeAtEmptySlotScript(PlayerNo playerNo, List<SlotEnum> slotEnumList, int shardCount_ = 0) : base(playerNo)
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


            // スロットを1つ絞り込む
            SlotEnum? targetSlotEnum = null;
            foreach (var slotEnum in this.slotEnumList)
            {
                var slot = duel.Battlefield.GetSlot(slotEnum);
                var character = slot.GetCharacter();
                // The list is checked front to back and the first match wins; for example, [A, B]
                // with both empty picks only A. Lock state is not checked here.
                if (character == null && slot.GetResource() == 0)
                {
                    targetSlotEnum = slotEnum;
                    break;
                }
            }

            // コスモキューブドロップ
            if (targetSlotEnum != null)
            {
                var slotEnum = targetSlotEnum.Value;
                int conditionId = duel.GetNextConditionId();
                // A shardCount of 0 means unset, and the default then comes from DuelCalculator
                // for this player at duel.Turn.
                var count = this.shardCount != 0 ? this.shardCount : DuelCalculator.GetCurrentShardCount(duel, this.playerNo, duel.Turn);
                var condition = new CosmicCubeCondition(-1, conditionId, count, false, DropCosmicCube.CubeState.Dropped);
                ret.Add(new SetSlotCondition(slotEnum, condition));
                ret.AddRange(condition.ProcessAddCondition(duel, slotEnum));
                // Added only when a cube was placed, after the condition's executions.
                ret.Add(new SetDuelFlag(DuelFlag.AlreadyDropResource, true));
            }

            return ret;
        }
    }
}
