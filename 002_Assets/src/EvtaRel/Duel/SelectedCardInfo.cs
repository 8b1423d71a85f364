/*
 * One card picked from a card portal. A character card carries its target slot, while any other
 * card has no slot and uses IsSelected to say whether it joins the hand.
 */
namespace EvtaRel.Duel
{
    public class SelectedCardInfo
    {
        public SlotEnum? SlotEnum;
        public int CardId;

        // CharacterCard は0枚 or 1枚
        // HandCardの選択は複数枚ある
        public bool IsSelected;

        public SelectedCardInfo(SlotEnum? slotEnum, int cardId, bool isSelected = false) {
            SlotEnum = slotEnum;
            CardId = cardId;
            IsSelected = isSelected;
        }

        public bool IsCharacterCard => SlotEnum.HasValue;
    }
}
