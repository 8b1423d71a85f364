/*
 * Takes a character off a slot and settles where its card goes. Execute does nothing unless the
 * slot still holds CardId. After removal, control returns to the owner. Only non-token cards
 * without the ExileAfterKnockOut flag are added to the owner's used zone.
 */
using Newtonsoft.Json;

namespace EvtaRel.Duel.Execution
{
    /// <summary>
    /// 캐릭터를 전장에서 치우고 주인의 사용한 카드 더미(UsedZone)에 넣는다. 토큰은 사라진다.
    /// </summary>
    public class RemoveCharacter : ExecutionBase
    {
        [JsonProperty]
        public readonly int CardId;
        [JsonProperty]
        public readonly SlotEnum SlotEnum;

        [JsonConstructor]
        public RemoveCharacter(int cardId, SlotEnum slotEnum)
        {
            CardId = cardId;
            SlotEnum = slotEnum;
        }

        public override void Execute(Duel duel)
        {
            var slot = duel.Battlefield.GetSlot(SlotEnum);
            var character = slot.GetCharacter();
            if (character == null || character.CardId != CardId)
            {
                return;
            }
            duel.Battlefield.RemoveCharacter(SlotEnum);

            var cardDesc = duel.FindCardDesc(CardId);
            if (cardDesc == null)
            {
                return;
            }
            // Control goes back to the owner before the card is filed, so a card that was under
            // another player's control ends up in its owner's zone.
            cardDesc.Controller = cardDesc.Owner;
            if (cardDesc.IsToken == false && character.HasFlag(CharacterFlag.ExileAfterKnockOut) == false)
            {
                duel.GetPlayer(cardDesc.Owner).GetUsedZone().AddCard(CardId);
            }
        }
    }
}
