/*
 * Carries a slot, a loot id and an item count for returned loot. It has no Execute override, so
 * this class applies the count to no duel state.
 */
using Newtonsoft.Json;

namespace EvtaRel.Duel.Execution
{
    /// <summary>
    /// 슬롯(SlotEnum)에 전리품(LootId)이 ItemCount 개 되돌아온다 (연출 기록)
    /// </summary>
    public class RecoverLoot : ExecutionBase
    {
        [JsonProperty]
        public readonly SlotEnum SlotEnum;

        [JsonProperty]
        public readonly string LootId;

        [JsonProperty]
        public readonly int ItemCount;

        [JsonConstructor]
        public RecoverLoot(SlotEnum slotEnum, string lootId, int itemCount)
        {
            SlotEnum = slotEnum;
            LootId = lootId;
            ItemCount = itemCount;
        }
    }
}
