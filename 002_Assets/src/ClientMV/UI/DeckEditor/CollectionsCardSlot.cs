/*
 * Shows one card in a collection grid: a null card hides the image and disables its button, and a
 * card the player does not own is drawn in grayscale while staying clickable.
 */
using Melvezo;
using UnityEngine.UI;

namespace ClientMV.UI.DeckEditor
{
    public class CollectionsCardSlot : MVUIPartBehaviour
    {
        [SceneObject("./Card")]
        private Button cardButton;

        [SceneObject("./Card/CARD_RT")]
        private CardViewImage cardView;

        public void SetData(EvtaRel.Data.CardData cardData, bool have)
        {
            if (cardData != null)
            {
                cardView.SetActive(true);

                cardView.Set(cardData);
                cardView.IsGrayscale = !have;
                cardButton.interactable = true;
            }
            else
            {
                cardView.SetActive(false);
                cardButton.interactable = false;
            }
        }
    }
}
