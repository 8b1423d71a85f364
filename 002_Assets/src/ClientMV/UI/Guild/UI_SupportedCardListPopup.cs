/*
 * Popup that shows one card together with the users who supported it and their total. The Show
 * handler is a coroutine: it hides the popup by alpha, activates it and waits one frame. It then
 * fills the card view, the total and the description, passes the user list to the scroll, and
 * finally makes the popup visible and opens it.
 */
using static ClientMV.Data.DB;
using ClientMV.Localization;
using Melvezo;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

namespace ClientMV.UI.Guild
{
    public class SupportedCardListPopup : BasePopup
    {
        [SceneObject("./")] private CanvasGroup canvasGroup;
        [SceneObject("./Background")] private BackgroundTrigger bgTrigger;
        [SceneObject("./CARD_Hand_RT")] private CardView cardView;
        [SceneObject("./Text_SupportCardNumber")] private Text supportedCountText;
        [SceneObject("./Text_Comment")] private Text descriptionText;
        [SceneObject("./ScrollRect")] private MVScrollRect scrollRect;
        [SceneObject("./ConfirmButton")] private Button confirmButton;

        protected override void Awake()
        {
            base.Awake();

            bgTrigger.AddListener(Close);
            confirmButton.onClick.AddListener(Close);
            
            gameObject.SetActive(false);
        }

        [Handler]
        private IEnumerator OnShow(Show msg)
        {
            // The object is active but has alpha 0 for the frame before it is filled.
            canvasGroup.alpha = 0;
            gameObject.SetActive(true);
            yield return null;

            cardView.Set(CardDataRepository.GetCardData(msg.CardName), 1);

            int userCount = msg.SupportedUserDataList.Count;
            int cardCount = 0;
            // Sums the cards given by all users; for example, users who sent 2 and 3 give "+5",
            // with userCount 2.
            foreach (SupportedUserScrollData userData in msg.SupportedUserDataList)
            {
                cardCount += userData.SupportedCardCount;
            }
            supportedCountText.CheckDefaultFont().text = "+" + cardCount;
            descriptionText.SetTextTranslator("Text/Guild/Popup/CardSupport/Description", userCount, cardCount);

            scrollRect.SetData(msg.SupportedUserDataList);

            canvasGroup.alpha = 1;
            Open();
        }

        public class Show : MessageBase
        {
            public string CardName;
            public List<SupportedUserScrollData> SupportedUserDataList;
        }
    }
}
