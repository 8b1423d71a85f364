/*
 * Record-only execution with no Execute override, so no loot count or slot changes in the duel. It
 * only carries player, slot, loot id and item count to presentation.
 */
using Newtonsoft.Json;

namespace EvtaRel.Duel.Execution
{
    /// <summary>
    /// 플레이어(PlayerNo)가 슬롯(SlotEnum)의 전리품(LootId)을 ItemCount 개 쓴다 (연출 기록)
    /// </summary>
    public class ConsumeLoot : ExecutionBase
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
        public ConsumeLoot(PlayerNo playerNo, SlotEnum slotEnum, string lootId, int itemCount)
        {
            PlayerNo = playerNo;
            SlotEnum = slotEnum;
            LootId = lootId;
            ItemCount = itemCount;
        }
    }
}
