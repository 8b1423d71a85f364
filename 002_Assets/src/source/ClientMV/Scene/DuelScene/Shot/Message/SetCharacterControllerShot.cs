using EvtaRel;
using ClientMV.Point;
using ClientMV.Presentation;
using EvtaRel.Data;
using UI;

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
