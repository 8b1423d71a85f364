/*
 * Popup with two modes for guild card exchange: asking the guild for copies of a card, or giving a
 * card to another member's request. Each mode is opened by dispatching its Show message. Its
 * handler stores the card row (and, for support, the requester and chat entry), switches the
 * layout selector, fills the card view, upgrade gauge and comment text, then opens. The Request
 * and Support buttons read those stored fields to build a guild message, dispatch it and close, so
 * a Show handler must have run before either button is pressed.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections;
using ClientMV.Protocol;
using Melvezo;
using ClientMV.Sound;
using EvtaRel.Data;
using ClientMV.UI;

using ClientMV.Data;
using ClientMV.Localization;

namespace ClientMV.UI.Guild
{
    using static ClientMV.Data.DB;
    public class CardRequestAndSupportPopup : BasePopup
    {
        /// <summary>
        /// Opens the popup in request mode for the given card row.
        /// </summary>
        public class Show_RequestCard : MessageBase
        {
            public CardRow CardRow;
        }

        /// <summary>
        /// Opens the popup in support mode; UserId and ChatIndex identify the request being
        /// answered and are sent back in the support message.
        /// </summary>
        public class Show_SupportCard : MessageBase
        {
            public CardRow CardRow;
            public long UserId;
            public long ChatIndex;
        }

        [SceneObject("./")]
        private CanvasGroup canvasGroup;
        [SceneObject("./Background")]
        private BackgroundTrigger bgTrigger;

        [SceneObject("./ContentsGroup")]
        private StatusSelector selector;
        [SceneObject("./CARD_Detail")]
        private CardView cardView;
        [SceneObject("./GaugeBar/Text")]
        private Text upgradeCountText;
        [SceneObject("./GaugeBar")]
        private MVProgressBar progressBar;
        [SceneObject("./GaugeBar")]
        private StatusSelector upgradeGaugeStatus;
        [SceneObject("./Text_Comment")]
        private Text commentText;

        [SceneObject("./CancelButton")]
        private Button cancelButton;
        [SceneObject("./RequestButton")]
        private Button requestButton;
        [SceneObject("./SupportButton")]
        private Button supportButton;

        /// <summary>
        /// Set by the Show handlers and read by the button callbacks; userId and chatIndex are only
        /// set in support mode.
        /// </summary>
        private CardRow cardRow;
        private long userId;
        private long chatIndex;

        protected override void Awake()
        {
            base.Awake();

            bgTrigger.AddListener(() =>
            {
                Close();
                SoundModule.PlayUISound(UISound.Cancel, bgTrigger.gameObject);
            });

            cancelButton.onClick.AddListener(delegate
            {
                Close();
                SoundModule.PlayUISound(UISound.Cancel, cancelButton.gameObject);
            });

            requestButton.onClick.AddListener(delegate
            {
                this.RequestButtonOption();
            });

            supportButton.onClick.AddListener(delegate
            {
                this.SupportButtonOpton();
            });

            // Starts hidden; the Show handlers activate it.
            gameObject.SetActive(false);
        }

        [Handler]
        IEnumerator OnHandler(Show_RequestCard msg)
        {
            // The object is activated fully transparent and the handler waits a frame before
            // filling it, so nothing is visible until content is set and alpha returns to 1.
            canvasGroup.alpha = 0;
            gameObject.SetActive(true);
            yield return null;

            // 초기화
            selector.Set("Request");

            cardRow = msg.CardRow;

            var cardData = CardDataRepository.GetCardData(cardRow.cardName.RawValue);
            int level = cardRow.level;
            int currCount = cardRow.extra;
            int nextCount = CardLevelUpRepository.GetRequiredCount(cardData.rarity, level);

            // At level 1 both the owned count and the requirement are shown one higher, e.g. extra
            // 0 and required 2 display as 1/3; upgradeable is unchanged since both grow by one.
            if (level == 1)
            {
                currCount++;
                nextCount++;
            }

            cardView.Set(cardData, level);

            bool upgradeable = currCount >= nextCount;

            // A requirement above 1 shows a current/required gauge, e.g. 3 of 5 fills 0.6 of the
            // 190 width. Otherwise the bar is full, marked not upgradeable, and the text shows the
            // bare count with a plus sign when positive, e.g. +4, or 0 as is.
            if (nextCount > 1)
            {
                upgradeGaugeStatus.Set(upgradeable == false ? "UnUpgradeable" : "Upgradeable");
                upgradeCountText.CheckDefaultFont().text = $"{currCount}/{nextCount}";
                progressBar.MaxWidth = 190;
                progressBar.Value = currCount / (float)nextCount;
            }
            else
            {
                upgradeGaugeStatus.Set("UnUpgradeable");
                upgradeCountText.CheckDefaultFont().text = $"{(currCount <= 0 ? string.Empty : "+")}{currCount}";
                progressBar.MaxWidth = 190;
                progressBar.Value = 1;
            }

            // The number passed to the request comment comes from this server constant, or 6 when
            // the constant is missing.
            ServerConstatntData GuildCreationCost = ServerContantsRepository.Find("GuildCardRequestResetTime");
            int coolTime = GuildCreationCost == null ? 6 : GuildCreationCost.Value.ToInt(50);

            string cardName = LocalizationDataRepository.TranslateText(cardData.currentAliasKey);

            commentText.SetTextTranslator("Text/Guild/CardRequest", cardName, coolTime);

            canvasGroup.alpha = 1;
            Open();
        }

        [Handler]
        IEnumerator OnHandler(Show_SupportCard msg)
        {
            canvasGroup.alpha = 0;
            gameObject.SetActive(true);
            yield return null;

            // 초기화
            selector.Set("Support");

            cardRow = msg.CardRow;
            userId = msg.UserId;
            chatIndex = msg.ChatIndex;

            var cardData = CardDataRepository.GetCardData(cardRow.cardName.RawValue);
            int level = cardRow.level;
            int currCount = cardRow.extra;
            int nextCount = CardLevelUpRepository.GetRequiredCount(cardData.rarity, level);

            // Unlike request mode, the counts are shown without the level-1 adjustment.
            cardView.Set(cardData, cardRow.level);

            bool upgradeable = currCount >= nextCount;

            if (nextCount > 1)
            {
                upgradeGaugeStatus.Set(upgradeable == false ? "UnUpgradeable" : "Upgradeable");
                upgradeCountText.CheckDefaultFont().text = $"{currCount}/{nextCount}";
                progressBar.MaxWidth = 190;
                progressBar.Value = currCount / (float)nextCount;
            }
            else
            {
                upgradeGaugeStatus.Set("UnUpgradeable");
                upgradeCountText.CheckDefaultFont().text = $"{(currCount <= 0 ? string.Empty : "+")}{currCount}";
                progressBar.MaxWidth = 190;
                progressBar.Value = 1;
            }

            string cardName = LocalizationDataRepository.TranslateText(cardData.currentAliasKey);
            commentText.SetTextTranslator("Text/Guild/CardSupport", cardName);

            canvasGroup.alpha = 1;
            Open();
        }

        /// <summary>
        /// Sends the request for the stored card row, hides the request card list popup, then
        /// closes this one.
        /// </summary>
        private void RequestButtonOption()
        {
            GuildMessage.RequestCard request = new GuildMessage.RequestCard();
            request.CardRow = cardRow;
            request.Dispatch();

            new RequestCardListPopup.Hide().Dispatch();
            
            Close();
            SoundModule.PlayUISound(UISound.Confirm, requestButton.gameObject);
        }

        /// <summary>
        /// Answers the stored request: the requester id, chat index and card name go into the
        /// support message.
        /// </summary>
        private void SupportButtonOpton()
        {
            GuildMessage.SupportCard supportCardRequest = new GuildMessage.SupportCard();
            supportCardRequest.UserID = userId;
            supportCardRequest.ChatIndex = chatIndex;
            supportCardRequest.CardName = cardRow.cardName.RawValue;
            supportCardRequest.Dispatch();

            Close();
            SoundModule.PlayUISound(UISound.Confirm, supportButton.gameObject);
        }
    }
}
