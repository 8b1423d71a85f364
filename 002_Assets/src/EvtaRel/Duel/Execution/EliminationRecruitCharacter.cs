/*
 * Places a character straight from its controller's library into a battlefield slot. It takes the
 * card out of the library, makes it visible, builds a Character from the card data and recruits it
 * into SlotEnum.
 */
using Newtonsoft.Json;

namespace EvtaRel.Duel.Execution
{
    /// <summary>
    /// 섬멸전: 덱의 캐릭터 카드(CardId)를 슬롯(SlotEnum)에 바로 배치한다.
    /// </summary>
    public class EliminationRecruitCharacter : ExecutionBase
    {
        [JsonProperty]
        public readonly SlotEnum SlotEnum;
        [JsonProperty]
        public readonly int CardId;

        [JsonConstructor]
        public EliminationRecruitCharacter(SlotEnum slotEnum, int cardId)
        {
            SlotEnum = slotEnum;
            CardId = cardId;
        }

        public override void Execute(Duel duel)
        {
            var cardDesc = duel.FindCardDesc(CardId);
            // The owning player comes from the card's Controller, not from SlotEnum.
            var player = duel.GetPlayer(cardDesc.Controller);
            player.GetLibrary().RemoveCard(CardId);
            // The card is marked visible before the Character is built from this description.
            cardDesc.IsVisible = true;

            var cardData = duel.CardFactory.GetCardData(cardDesc);
            // The enhance table is optional; when the duel has none, the Character gets null.
            var character = new Character(duel.DuelType, cardDesc, cardData, duel.CardEnhanceTable == null ? null : duel.CardEnhanceTable.EnhanceTable);
            duel.Battlefield.RecruitCharacter(SlotEnum, character, false);
        }
    }
}
