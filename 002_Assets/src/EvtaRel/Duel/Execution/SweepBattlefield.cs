/*
 * Holds a player number and a per-slot integer map as serialized data. Execute has an empty body,
 * so applying it leaves the duel as it was.
 */
using Melvezo;
using Newtonsoft.Json;

namespace EvtaRel.Duel.Execution
{
    public class SweepBattlefield : ExecutionBase
    {
        [JsonProperty]
        public readonly PlayerNo PlayerNo;

        /// <summary>
        /// Unlike PlayerNo, this field is not readonly and can be reassigned after construction.
        /// </summary>
        [JsonProperty]
        public EnumDictionary<SlotEnum, int> SlotResourcePair;

        [JsonConstructor]
        public SweepBattlefield(PlayerNo playerNo, EnumDictionary<SlotEnum, int> slotResourcePair)
        {
            this.PlayerNo = playerNo;
            this.SlotResourcePair = slotResourcePair;
        }

        public override void Execute(Duel duel)
        {
        }
    }
}
