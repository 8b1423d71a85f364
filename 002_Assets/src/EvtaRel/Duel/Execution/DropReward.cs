/*
 * Record-only execution: nothing in the duel changes. It carries the player, the knocked-out card
 * and its slot, its rarity and the per-rarity KO index for the reward-drop presentation.
 */
using Newtonsoft.Json;

namespace EvtaRel.Duel.Execution
{
    /// <summary>
    /// 쓰러뜨린 카드(CardId, 슬롯 SlotEnum)가 보상을 떨어뜨린다: 등급(CardRarity)별 몇 번째 KO 인지(KoIndexPerRarity) (연출 기록)
    /// </summary>
    public class DropReward : ExecutionBase
    {
        [JsonProperty]
        public readonly PlayerNo PlayerNo;

        [JsonProperty]
        public readonly int CardId;

        [JsonProperty]
        public readonly SlotEnum SlotEnum;

        [JsonProperty]
        public readonly CardRarity CardRarity;

        [JsonProperty]
        public readonly int KoIndexPerRarity;

        [JsonConstructor]
        public DropReward(PlayerNo playerNo, int cardId, SlotEnum slotEnum, CardRarity cardRarity, int koIndexPerRarity)
        {
            PlayerNo = playerNo;
            CardId = cardId;
            SlotEnum = slotEnum;
            CardRarity = cardRarity;
            KoIndexPerRarity = koIndexPerRarity;
        }
    }
}
