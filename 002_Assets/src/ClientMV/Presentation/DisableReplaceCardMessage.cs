/*
 * Message data for the all-out attack button's display, and for disabling card replacement on a
 * slot for one player.
 */
using EvtaRel;

namespace ClientMV.Presentation
{
    public class ShowAllOutAttackButtonMesage : PresentationMessageBase
    {
        public bool IsShow;
        public string ButtonState;
        public string AttackText;
        public string DamageText;
    }

    public class DisableReplaceCardMessage : SlotMessageBase
    {
        public PlayerNo PlayerNo;
    }
}
