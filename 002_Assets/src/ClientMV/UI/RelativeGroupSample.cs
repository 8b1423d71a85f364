/*
 * Fills one titled group of card slots from a CollectionsScrollData. SetData first finds by child
 * name any references the scene binding left unset. It then sets the title from a localization
 * key, clones the sample slot once per card into the card list, and shows or hides the divider
 * line. Clicking any slot sends a message that opens the card detail popup as a relative-card
 * popup.
 */
using System;
using ClientMV;
using ClientMV.Localization;
using ClientMV.UI;
using ClientMV.UI.Modal;
using static ClientMV.UI.Modal.ModalModule;
using Melvezo;
using UnityEngine;
using UnityEngine.UI;

namespace ClientMV.UI
{
    public class RelativeGroupSample : MVUIPartBehaviour
    {
        [Melvezo.SceneObject("./TitleText")]
        Text titleText;

        [Melvezo.SceneObject("./CardList")]
        Transform cardListContainer;

        [Melvezo.SceneObject("./DeckEditor_CollectionsCardSlot")]
        CollectionsCardSlot slotSample;

        [Melvezo.SceneObject("./Line")]
        Transform line;

        /// <summary>
        /// Each call adds one new slot clone per card to the card list, and slots from earlier
        /// calls are not removed here.
        /// </summary>
        public void SetData(CollectionsScrollData data, bool lineVisible = true)
        {
            // These lookups by child name cover fields that were not bound before SetData runs, so
            // the method can be called right after the object is created.
            if (titleText == null)
            {
                titleText = transform.FindChildByName<Text>("TitleText");
            }

            if (cardListContainer == null)
            {
                cardListContainer = transform.FindChildByName<Transform>("CardList");
            }

            if (slotSample == null)
            {
                slotSample = transform.FindChildByName<CollectionsCardSlot>("DeckEditor_CollectionsCardSlot");
            }

            if (line == null)
            {
                line = transform.FindChildByName<Transform>("Line");
            }

            titleText.SetTextTranslator(data.DisplayNameKey);

            // If the key yields no translated text, the plain data name is shown instead, after
            // making sure the default font is applied.
            if (titleText.text.IsNullOrEmpty())
            {
                FontManager.CheckDefaultFont(titleText).text = data.Name;
            }
            
            for (int i = 0; i < data.CardDataList.Count; i++)
            {
                // The sample slot is only a template. Each card gets its own clone, which is
                // activated and reparented with a reset local transform so that the container
                // places it.
                CollectionsCardSlot go = GameObject.Instantiate(slotSample);
                string cardName = data.CardDataList[i].name;
                bool isFind = data.FindCardNameList.Contains(cardName);
                bool haveCheck = data.HaveCardNameList.Contains(cardName);

                go.SetActive(true);

                go.transform.SetParent(cardListContainer);
                go.transform.localPosition = Vector3.zero;
                go.transform.localScale = Vector3.one;
                go.transform.localRotation = Quaternion.identity;

                // A slot shows its card only if the card's name is in the found or owned list.
                // Otherwise it gets null card data but still receives the owned flag and the click
                // handler.
                if (isFind || haveCheck)
                {
                    go.SetData(data.CardDataList[i], haveCheck, OnClick);
                }
                else
                {
                    go.SetData(null, haveCheck, OnClick);
                }
            }

            line.SetActive(lineVisible);
        }

        /// <summary>
        /// Opens the detail popup for the clicked card with upgrade setup enabled.
        /// </summary>
        void OnClick(CardView cardView)
        {
            var msg = new OpenDetailCardPopup();
            msg.CardInfo = cardView.GetCardInfo();
            msg.SetupUpgrade = true;
            msg.IsRelativeCardPopup = true;
            msg.Dispatch();
        }
    }
}
