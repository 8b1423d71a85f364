/*
 * Puts a card from the hand onto the battlefield as a character. Execute looks up the card's
 * description and takes the card out of its controller's hand. It then marks the card visible,
 * counts the recruit, builds a Character from the card data and the optional enhance table, and
 * places it in SlotEnum. If that slot holds a resource cube and GetResourceCount is positive, the
 * cube is removed and resources rise, capped at the maximum.
 */
using Newtonsoft.Json;

namespace EvtaRel.Duel.Execution
{
    /// <summary>
    /// 손패의 캐릭터 카드를 슬롯에 모집한다. 슬롯에 코스믹 큐브가 있으면 그 자원(GetResourceCount)을 얻는다.
    /// </summary>
    public class RecruitCharacter : ExecutionBase
    {
        [JsonProperty]
        public readonly SlotEnum SlotEnum;
        [JsonProperty]
        public readonly int CardId;
        [JsonProperty]
        public readonly int GetResourceCount;

        [JsonConstructor]
        public RecruitCharacter(SlotEnum slotEnum, int cardId, int getResourceCount)
        {
            SlotEnum = slotEnum;
            CardId = cardId;
            GetResourceCount = getResourceCount;
        }

        public override void Execute(Duel duel)
        {
            var cardDesc = duel.FindCardDesc(CardId);
            var player = duel.GetPlayer(cardDesc.Controller);
            player.GetHand().RemoveCard(CardId);
            cardDesc.IsVisible = true;
            cardDesc.RecruitCount += 1;

            var cardData = duel.CardFactory.GetCardData(cardDesc);
            // When the duel has no CardEnhanceTable, a null table is passed to the Character
            // constructor.
            var character = new Character(duel.DuelType, cardDesc, cardData, duel.CardEnhanceTable == null ? null : duel.CardEnhanceTable.EnhanceTable);
            duel.Battlefield.RecruitCharacter(SlotEnum, character, false);

            var slot = duel.Battlefield.GetSlot(SlotEnum);
            var cube = slot.GetResourceCondition();
            if (cube != null && GetResourceCount > 0)
            {
                slot.RemoveSlotCondition(cube.ConditionId);
                player.ResourceCount = System.Math.Min(player.ResourceCount + GetResourceCount, player.MaxResourceCount);
                player.Records.Increase(ObjectiveType.AcquireResources, string.Empty, GetResourceCount);
            }
        }
    }
}
