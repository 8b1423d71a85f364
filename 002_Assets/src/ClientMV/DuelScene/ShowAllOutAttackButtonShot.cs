/*
 * Packs the all-out attack button's visibility, state and both texts into one message queued at
 * the shot's current duration, passing every value through unchanged.
 */
using ClientMV.Data;
using ClientMV.Presentation;
using EvtaRel.Duel;

namespace ClientMV.DuelScene
{
    public class ShowAllOutAttackButtonShot : PresentationShotBase
    {
        public ShowAllOutAttackButtonShot(bool IsShow, string ButtonState, string AttackText, string DamageText)
        {
            messages.Add(duration, new ShowAllOutAttackButtonMesage
            {
                IsShow = IsShow,
                ButtonState = ButtonState,
                AttackText = AttackText,
                DamageText = DamageText
            });
        }
    }
}
