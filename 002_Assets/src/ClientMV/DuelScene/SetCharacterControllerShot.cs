/*
 * Changes a character's controller on screen. The message carrying the card, its ID and the new
 * controller is added only when isPresentation is true; otherwise the shot stays empty.
 */
using EvtaRel;
using ClientMV.Presentation;
using EvtaRel.Data;

namespace ClientMV.DuelScene
{
    public class SetCharacterControllerShot : PresentationShotBase {
        /// <summary>
        /// キャラクターの枠色が変わる
        /// </summary>
        public SetCharacterControllerShot(
            CardDesc card,
            PlayerNo newController,
            bool isPresentation)
        {
            if(isPresentation)
            {
                messages.Add(duration,new SetCharacterControllerMessage
                {
                    CardID = card.CardId,
                    Card = card,
                    NewController = newController,
                });
            }
        }
    }
}
