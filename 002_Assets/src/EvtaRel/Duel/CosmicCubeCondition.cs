/*
 * A slot condition for a dropped cube with a shard count, a flag for adding to the player's
 * resource, and a visual state. Its only hook, on add, emits DropCosmicCube with the slot, shard
 * count and state. IsAddPlayerResource is stored and serialized but not passed to that execution.
 * It has no duration.
 */
using System.Collections.Generic;
using Newtonsoft.Json;
using Newtonsoft.Json.Converters;
using EvtaRel.Duel.Execution;

namespace EvtaRel.Duel {
    /// <summary>
    /// 슬롯에 떨어진 코스믹 큐브(자원). 캐릭터가 들어오면 ShardCount 만큼 자원을 얻는다.
    /// </summary>
    public class CosmicCubeCondition : SlotCondition {
        [JsonConstructor]
        public CosmicCubeCondition(int sourceId, int conditionId, int shardCount, bool isAddPlayerResource, DropCosmicCube.CubeState state)
            : base(sourceId, conditionId, null, ConditionType.Normal) {
            ShardCount = shardCount;
            IsAddPlayerResource = isAddPlayerResource;
            State = state;
        }

        /// <summary>
        /// Unlike the other fields, ShardCount has a public setter, so it can change after the
        /// drop. Clone copies its current value.
        /// </summary>
        [JsonProperty]
        public int ShardCount { get; set; }

        /// <summary>
        /// 얻을 때 플레이어 자원에 더하는지
        /// </summary>
        [JsonProperty]
        public readonly bool IsAddPlayerResource;

        /// <summary>
        /// The state is serialized by enum name.
        /// </summary>
        [JsonProperty, JsonConverter(typeof(StringEnumConverter))]
        public readonly DropCosmicCube.CubeState State;

        public override List<IExecution> ProcessAddCondition(Duel duel, SlotEnum slotEnum) {
            return new List<IExecution> { new DropCosmicCube(slotEnum, ShardCount, State) };
        }

        public override object Clone() {
            return new CosmicCubeCondition(SourceId, ConditionId, ShardCount, IsAddPlayerResource, State) {
                ElapsedTurn = ElapsedTurn,
                ProcessTurn = ProcessTurn,
            };
        }
    }
}
