/*
 * Data messages for the standby mark. One sets or clears the mark by card ID; the other carries
 * the card, the slot it leaves and which side owns it.
 */
using ClientMV.Presentation;
using EvtaRel;

namespace ClientMV.DuelScene
{
    public class UnsetCharacterStandbyMarkMessage : PresentationMessageBase {
        public bool IsMine;
        public Slot From;
        public int CardId;
    }

    public class SetCharacterStandbyMarkMessage : PresentationMessageBase {
		public int CardID;
		public bool IsSet;

    }
}
