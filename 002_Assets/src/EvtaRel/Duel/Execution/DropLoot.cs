/*
 * Describes loot dropped for a player at a battlefield slot as serialized data: the loot id and
 * how many items, set once in the JSON constructor.
 */
using Newtonsoft.Json;

namespace EvtaRel.Duel.Execution
{
    public class DropLoot : ExecutionBase
    {
        [JsonProperty]
        public readonly PlayerNo PlayerNo;

        [JsonProperty]
        public readonly SlotEnum SlotEnum;

        [JsonProperty]
        public readonly string LootId;

        [JsonProperty]
        public readonly int ItemCount;

        [JsonConstructor]
        public DropLoot(PlayerNo playerNo, SlotEnum slotEnum, string lootId, int itemCount)
        {
            PlayerNo = playerNo;
            SlotEnum = slotEnum;
            LootId = lootId;
            // The count is stored as given, with no range check, so zero or negative values pass
            // through.
            ItemCount = itemCount;
        }
    }
}
