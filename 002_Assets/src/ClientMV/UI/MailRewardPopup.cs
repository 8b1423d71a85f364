/*
 * Shows a popup that lists mail rewards in scroll rows of up to three. Initialize opens the popup,
 * extends closeCallBack, and runs the rewards through MailParser.Distinct and MailParser.Sort. It
 * then hands them to the SetData iterator, which sizes the frame and sets the count text, and
 * after one yield fills the scroll list. SetData also stores the list, so the card-level handler
 * can rebuild the rows later. The background and the confirm button both call closeCallBack, and
 * the title text is chosen from the reward key.
 */
using Melvezo;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;
using Sirenix.OdinInspector;
using SELRINOR.Network;
using ClientMV.UI.Modal;
using ClientMV.Localization;
using ClientMV.Sound;

namespace ClientMV.UI
{
    using static ClientMV.Data.DB;
    public class MailRewardPopup : BasePopup
    {
        [SceneObject("./Background")]
        BackgroundTrigger bgTrigger;

        [SceneObject("./RewardsContainer")]
        RectTransform rewardsContainer;

        [SceneObject("./MailNumber")]
        Text countText;

        [SceneObject("./TitleText")]
        Text titleText;

        [SceneObject("./ScrollRect")]
        MVScrollRect scrollRect;

        [SceneObject("./Viewport")]
        Image viewport;

        [SceneObject("./Button_Confirm")]
        Button confrimButton;

        [SceneObject("./CardPointUI")]
        CardPointUI cardPointUI;

        /// <summary>
        /// Frame sizes for the rewards container, picked in SetData by reward count: small for up
        /// to 3, medium for 4 to 6, large for more than 6.
        /// </summary>
        [SerializeField, TitleGroup("Frame Size")] Vector2 small;
        [SerializeField, TitleGroup("Frame Size")] Vector2 medium;
        [SerializeField, TitleGroup("Frame Size")] Vector2 large;

        /// <summary>
        /// Starts as a no-op so the listeners added in Awake can call it before Initialize runs;
        /// Initialize appends Close or QuickClose and the caller's callback, and they run in the
        /// order appended.
        /// </summary>
        System.Action closeCallBack = () => { };
        /// <summary>
        /// Last list passed to SetData; the card-level handler rebuilds rows from it, so before any
        /// SetData it builds from an empty list.
        /// </summary>
        List<MailRewardData> rewardDataList = new List<MailRewardData>();

        /// <summary>
        /// On a card level update, rebuilds the rows from the stored rewards with the same grouping
        /// as SetData so each slot is set again; frame size and count text are left as they are.
        /// </summary>
        [Handler]
        private void Handler(CardLevelUpModule.UpdateCardLevel msg)
        {
            List<IScrollItemData> cardLevelUpData = new List<IScrollItemData>();
            Queue<MailRewardData> rewardQueue = new Queue<MailRewardData>(rewardDataList);
            MailRewardScrollData tempData = new MailRewardScrollData();
            // A full row is pushed and replaced without dequeuing, so the next pass dequeues into
            // the new row. Example: 7 rewards give rows of 3, 3 and 1.
            while (rewardQueue.Count > 0)
            {
                if (tempData.RewardDataList.Count < 3)
                {
                    tempData.RewardDataList.Add(rewardQueue.Dequeue());
                }
                else
                {
                    cardLevelUpData.Add(tempData);
                    tempData = new MailRewardScrollData();
                }
            }

            // Pushes the last, partly filled row; skipped when the count is a multiple of three,
            // and zero rewards give no rows at all.
            if (tempData.RewardDataList.Count > 0)
            {
                cardLevelUpData.Add(tempData);
            }
            scrollRect.SetData(cardLevelUpData);
        }

        protected override void Awake()
        {
            base.Awake();

            // Both close paths call closeCallBack through a lambda that reads the field at click
            // time, so the delegates Initialize appends later are the ones that run.
            bgTrigger.AddListener(() => closeCallBack());
            bgTrigger.AddListener(() => SoundModule.PlayUISound(UISound.Cancel, bgTrigger.gameObject));
            confrimButton.onClick.AddListener(() => closeCallBack());
            confrimButton.onClick.AddListener(() => SoundModule.PlayUISound(UISound.Click, this.confrimButton.gameObject));

            // With the CardPoint feature enabled the card point UI is shown from the start;
            // otherwise SetData decides from the reward contents.
            var option = FeatureMatrix.Get("CardPoint");
            cardPointUI.SetActive(option == FeatureOption.Enable);

            var notchSupport = GetComponentInParent<NotchSupport>();
            // When a NotchSupport parent exists but is disabled, the card point UI is moved along
            // y by MarginBottom; for example y 40 with a margin of 20 becomes 60.
            if (notchSupport != null && notchSupport.enabled == false)
            {
                var newY = cardPointUI.transform.localPosition.y + notchSupport.MarginBottom;
                cardPointUI.transform.localPosition = cardPointUI.transform.localPosition.OverrideY(newY);
            }

            // The popup is left inactive once its listeners are wired.
            gameObject.SetActive(false);
        }

        public void Initialize(string rewardKey, List<MailRewardData> rewardDataList, System.Action callBack)
        {
            this.Open();

            // Without a callback the popup closes through Close; with one it uses QuickClose and
            // then runs the callback.
            if (callBack == null)
            {
                closeCallBack += this.Close;
            }
            else
            {
                closeCallBack += this.QuickClose;
                this.closeCallBack += callBack;
            }

            // The sorted list is what SetData stores and what the title search below scans.
            var noDuplicateRewards = MailParser.Distinct(rewardDataList);
            var sortedRewards = MailParser.Sort(noDuplicateRewards);
            // SetData is an iterator, so none of its body runs until it is enumerated, which is
            // left to Chore.Execute.
            Chore.Execute(SetData(sortedRewards));

            // Find returns only the first reward whose ProductType is Title, so at most one
            // acquire-title modal is dispatched per call.
            var titleProductData = sortedRewards.Find(x => x.ProductType == "Title");
            if (titleProductData != null)
            {
                new ModalModule.OpenAcquireUserTitleInfo
                {
                    TitleName = titleProductData.ProductName
                }
                .Dispatch();
            }

            SetTitleText(rewardKey);
        }

        /// <summary>
        /// The three promotion keys share one text, and a key not listed leaves the title text
        /// unchanged.
        /// </summary>
        void SetTitleText(string key)
        {
            switch (key)
            {
                case "LEVEL_UP_SUBSCRIPTION_REWARD":
                    FontManager.CheckDefaultFont(titleText).text = LocalizationDataRepository.TranslateText("ShopItemData/Shop/DisplayName/E0E095A8D719");
                    break;
                case "DAILY_SUBSCRIPTION_REWARD":
                    FontManager.CheckDefaultFont(titleText).text = LocalizationDataRepository.TranslateText("Text/ShopScene/Root/ShopCanvas/NotchSupport/ShopUI/ShopCategory/37BC4F99");
                    break;
                case "SHOP_ITEM_PURCHASED":
                    FontManager.CheckDefaultFont(titleText).text = LocalizationDataRepository.TranslateText("Text/Mail/Rewards/shopPurchased");
                    break;
                case "CUMULATIVE_REWARD":
                    FontManager.CheckDefaultFont(titleText).text = LocalizationDataRepository.TranslateText("Text/Mail/Rewards/Cumulative");
                    break;
                case "COLLECTION_REWARD":
                    FontManager.CheckDefaultFont(titleText).text = LocalizationDataRepository.TranslateText("Text/Mail/Rewards/Collection");
                    break;
                case "DAILYMISSION_REWARD":
                    FontManager.CheckDefaultFont(titleText).text = LocalizationDataRepository.TranslateText("Text/Mail/Rewards/DailyMission");
                    break;
                case "GRIND_REWARD":
                    FontManager.CheckDefaultFont(titleText).text = LocalizationDataRepository.TranslateText("Text/Mail/Rewards/Grind");
                    break;
                case "RANKING_PVP_PROMOTE_REWARD":
                case "LAB_ARENA_PROMOTE_REWARD":
                case "CHALLENGE_PROMOTE_REWARD":
                    FontManager.CheckDefaultFont(titleText).text = LocalizationDataRepository.TranslateText("Text/Mail/Rewards/Rank/Promotion");
                    break;
                case "EVENT_QUEST_REWARD":
                    FontManager.CheckDefaultFont(titleText).text = LocalizationDataRepository.TranslateText("Text/Mail/Rewards/EventQuest");
                    break;
                case "EXTRA_EXP_REWARD":
                    FontManager.CheckDefaultFont(titleText).text = LocalizationDataRepository.TranslateText("Text/Mail/Rewards/ExtraExp");
                    break;
                default:
                    break;
            }
        }

        public override Tween GetCloseSequence()
        {
            if (this.gameObject == null)
            {
                return null;
            }
            Tween sequence = base.GetCloseSequence();
            // Input is blocked while the close animation plays: the block is enabled when it
            // starts and released when it completes.
            sequence.OnStart(() => new ModalModule.EnableInputBlock().Dispatch());
            sequence.OnComplete(() => new ModalModule.DisableInputBlock().Dispatch());

            return sequence;
        }

        /// <summary>
        /// Example: 5 rewards pick the medium frame with viewport raycasts off, show a count of 5,
        /// and after the yield give rows of 3 and 2.
        /// </summary>
        IEnumerator SetData(List<MailRewardData> rewardDataList)
        {
            this.rewardDataList = rewardDataList;

            if (rewardDataList.Count > 6)
            {
                this.rewardsContainer.sizeDelta = this.large;
                // Only the large frame turns viewport raycasts on, so the viewport takes pointer
                // events only when more than six rewards are shown.
                this.viewport.raycastTarget = true;
            }
            else if (rewardDataList.Count > 3)
            {
                this.rewardsContainer.sizeDelta = this.medium;
                this.viewport.raycastTarget = false;
            }
            else
            {
                this.rewardsContainer.sizeDelta = this.small;
                this.viewport.raycastTarget = false;
            }

            FontManager.CheckDefaultFont(this.countText).text = string.Format(LocalizationDataRepository.TranslateText("Text/Count"), rewardDataList.Count);

            // Rows are built only when the iterator is resumed again.
            yield return null;

            var scrollDataList = new List<IScrollItemData>();
            Queue<MailRewardData> rewardQueue = new Queue<MailRewardData>(rewardDataList);
            MailRewardScrollData tempData = new MailRewardScrollData();
            while (rewardQueue.Count > 0)
            {
                if (tempData.RewardDataList.Count < 3)
                {
                    tempData.RewardDataList.Add(rewardQueue.Dequeue());
                }
                else
                {
                    scrollDataList.Add(tempData);
                    tempData = new MailRewardScrollData();
                }
            }

            if (tempData.RewardDataList.Count > 0)
            {
                scrollDataList.Add(tempData);
            }
            scrollRect.SetData(scrollDataList);

            // With CardPoint disabled, the card point UI appears only if some reward has
            // ProductType Card; when enabled it keeps the state set in Awake.
            var feature = FeatureMatrix.Get("CardPoint");
            if (feature == FeatureOption.Disable)
            {
                cardPointUI.SetActive(rewardDataList.Exists(data => data.ProductType == "Card"));
            }
        }
    }
}
