/*
 * Swaps two characters on the battlefield by their card ids. The slot enums travel in the
 * serialized data, but Execute passes only the two ids to Battlefield.SwapCharacter, so where each
 * character ends up is decided by that method.
 */
using Newtonsoft.Json;
namespace EvtaRel.Duel.Execution
{
    public class SwapCharacter : ExecutionBase
    {
        [JsonProperty]
        public readonly int StartCardId;

        [JsonProperty]
        public readonly int EndCardId;

        [JsonProperty]
        public readonly SlotEnum StartSlotEnum;

        [JsonProperty]
        public readonly SlotEnum EndSlotEnum;

        [JsonConstructor]
        public SwapCharacter(int startCardId, int endCardId, SlotEnum startSlotEnum, SlotEnum endSlotEnum)
        {
            this.StartCardId = startCardId;
            this.EndCardId = endCardId;
            this.StartSlotEnum = startSlotEnum;
            this.EndSlotEnum = endSlotEnum;
        }

        public override void Execute(Duel duel)
        {
            var battlefield = duel.Battlefield;
            battlefield.SwapCharacter(StartCardId, EndCardId);
        }

    }
}
