/*
 * Data-only execution that describes a cosmic cube at a slot: its shard count, its CubeState and
 * whether it is created at once. It does not override Execute.
 */
using Newtonsoft.Json;

namespace EvtaRel.Duel.Execution
{
    public class DropCosmicCube : ExecutionBase
    {
        [JsonProperty] public readonly SlotEnum SlotEnum;
        [JsonProperty] public readonly int ShardCount;
        [JsonProperty] public readonly CubeState State;
        /// <summary>
        /// False when the constructor is called without this argument.
        /// </summary>
        [JsonProperty] public readonly bool CreateImmediately;

        [JsonConstructor]
        public DropCosmicCube(SlotEnum slotEnum, int shardCount, CubeState state, bool createImmediately = false)
        {
            SlotEnum = slotEnum;
            ShardCount = shardCount;
            State = state;
            CreateImmediately = createImmediately;
        }

        public enum CubeState
        {
            Dropped,
            Consumed,
            Destroyed,
            Moved,
        }
    } // class
} // namespace
