/*
 * Fills one cell of a collection card grid. With card data it shows the card, turns it grayscale
 * when the player does not own it, and makes the button clickable. With null it shows the empty
 * placeholder and disables the button. CardName returns an empty string when no card is set.
 */
using EvtaRel.Data;
using Melvezo;
using UnityEngine;
using UnityEngine.UI;

namespace ClientMV.UI
{
    public class CollectionsCardSlot : MVUIPartBehaviour
    {
        [Melvezo.SceneObject("./Card")]
        Button cardButton;
        [Melvezo.SceneObject("./Card/CARD_RT")]
        CardViewImage cardView;
        [Melvezo.SceneObject("./Empty")]
        GameObject empty;

        CardData cardData;

        public string CardName => cardData == null ? string.Empty : cardData.name;

        public void SetData(CardData cardData, bool have, System.Action<CardView> onClick = null)
        {
            this.cardData = cardData;

            // Any reference still null is looked up by child name, so the slot can be filled
            // without prior scene binding.
            if (cardButton == null) cardButton = transform.FindChildByName<Button>("Card");
            if (cardView == null) cardView = transform.FindChildByName<CardViewImage>("CARD_RT");
            if (empty == null) empty = transform.FindChildByName("Empty").gameObject;

            if(cardData != null)
            {
                empty.SetActive(false);
                cardView.SetActive(true);
                cardView.Set(cardData);
                cardView.IsGrayscale = !have;
                cardButton.interactable = true;
            }
            else
            {
                empty.SetActive(true);
                cardView.SetActive(false);
                cardButton.interactable = false;
            }

            // A null onClick leaves whatever handler was set earlier on the card's
            // ShowDetailCardPointerHandler.
            if(onClick != null)
            {
                cardView.GetComponent<ShowDetailCardPointerHandler>().OnClick = onClick;
            }
        }
    }
}
