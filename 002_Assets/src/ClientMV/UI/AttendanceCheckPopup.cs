/*
 * Shows the player's monthly and weekly attendance rewards as two tabs in one popup, and sends
 * claim requests for them. Initialize must be called first: it sets up the tab toggles' red-dot
 * selectors, picks the starting tab from which rewards are still unclaimed, dispatches a placement
 * message and opens the popup. Switching tabs only records the tab and dispatches a refresh call.
 * The panels are redrawn later, when an UpdateAttendanceCheckPopup message carrying RewardInfo
 * arrives. That message's RewardInfo is stored and drives InitMonthly or InitWeekly, which fill
 * the reward slots, the bonus panel, the claim button and the red dots.
 */
using Melvezo;
using static Melvezo.ToyModule;
using ClientMV.Data;
using ClientMV.Sound;
using IxmeZa;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using ClientMV.Localization;
using ClientMV.ReddotIndicator;
using ClientMV.UI.Tab;
using UnityEngine.UI;
using UnityEngine.Events;

namespace ClientMV.UI
{
    using static ClientMV.Data.DB;
    public class AttendanceCheckPopup : BasePopup
    {
        [SceneObject("./Background")]
        private BackgroundTrigger bgTrigger;

        [SceneObject("./TabUI")]
        private TabUI tabUI;

        [SceneObject("./AttendanceGroup_Monthly")]
        private Transform monthlyRewardsRoot;

        [SceneObject("./AttendanceGroup_Weekly")]
        private Transform weeklyRewardsRoot;

        [SceneObject("./AttendanceGroup_Monthly/AttendanceBonusItem")]
        private GameObject monthlyBonusItem;

        [SceneObject("./AttendanceGroup_Weekly/AttendanceBonusItem")]
        private GameObject weeklyBonusItem;

        [SceneObject("./Button_GetReward")]
        private Button rewardButton;

        [SceneObject("./Button_Close")]
        private Button closeButton;

        /// <summary>
        /// Filled in Awake from the child reward items in hierarchy order. SetRewardData pairs each
        /// slot with the data entry at the same position.
        /// </summary>
        List<AttendanceRewardItem> monthlyRewardItemList;

        List<AttendanceRewardItem> weeklyRewardItemList;

        /// <summary>
        /// Starts as Monthly and is changed only by the tab listener. Claim requests and OnHandle
        /// read it to decide between weekly and monthly.
        /// </summary>
        private AttendanceCheckMessage.Tab currentTab = AttendanceCheckMessage.Tab.Monthly;

        /// <summary>
        /// Stays null until the first update message without ChangeTab arrives. Until then the
        /// claim button plays its sound and does nothing else.
        /// </summary>
        private AttendanceRewardInfo rewardInfo;

        /// <summary>
        /// Both toggle selectors are assigned in Initialize. OnHandle, InitMonthly and InitWeekly
        /// use them, so Initialize must run before any update message is handled.
        /// </summary>
        private StatusSelector monthlyToggleStatusSelector;

        private StatusSelector weeklyToggleStatusSelector;

        protected override void Awake()
        {
            base.Awake();

            bgTrigger.AddListener(Close);
            bgTrigger.AddListener(() => SoundModule.PlayUISound(UISound.Cancel, bgTrigger.gameObject));

            closeButton.onClick.AddListener(Close);
            closeButton.onClick.AddListener(() => SoundModule.PlayUISound(UISound.Cancel, closeButton.gameObject));

            // This only remembers the tab and asks for a refresh. The visible panel changes when
            // OnHandle later receives RewardInfo, not here.
            tabUI.onValueChange.AddListener(index =>
            {
                currentTab = IndexToTab(index);

                var AttendanceCheckRefreshCall = new AttendanceCheckModule.RefreshCall { IsWeekly = currentTab == AttendanceCheckMessage.Tab.Weekly };
                AttendanceCheckRefreshCall.Dispatch();
            });

            rewardButton.onClick.AddListener(() =>
            {
                SoundModule.PlayUISound(UISound.Click, rewardButton.gameObject);

                // The sound plays even when there is no reward info yet.
                if (rewardInfo == null)
                    return;

                AttendanceCheckMessage.RequestReward request = new AttendanceCheckMessage.RequestReward();
                request.IsWeekly = currentTab == AttendanceCheckMessage.Tab.Weekly;
                request.RewardNameKey = rewardInfo.RewardNameKey;
                request.currentIndex = rewardInfo.CurrentIndex;
                request.Dispatch();

                // The button is disabled and its red dot cleared right after dispatch, so repeated
                // clicks send no extra requests. The next InitMonthly or InitWeekly sets
                // interactable again from IsReceive.
                rewardButton.interactable = false;
                rewardButton.gameObject.GetComponent<StatusSelector>().Set(ReddotIndicatorModule.NEW_MARK_OFF);
            });

            // Passing true includes inactive children, so both lists are complete even while their
            // group root is hidden.
            monthlyRewardItemList = new List<AttendanceRewardItem>(monthlyRewardsRoot.GetComponentsInChildren<AttendanceRewardItem>(true));
            weeklyRewardItemList = new List<AttendanceRewardItem>(weeklyRewardsRoot.GetComponentsInChildren<AttendanceRewardItem>(true));
        }

        /// <summary>
        /// The flags mean the reward is already received. Example: month true, week false selects
        /// the weekly tab and clears the monthly dot. Every other combination selects the monthly
        /// tab. For example, both false gives the monthly tab with the weekly dot on.
        /// </summary>
        public void Initialize(bool isMonthRewardReceive, bool isWeekRewardReceive)
        {
            // 토글 상태 셀렉터
            monthlyToggleStatusSelector = tabUI.GetToggleByIndex(TabToIndex(AttendanceCheckMessage.Tab.Monthly)).GetComponent<StatusSelector>();
            weeklyToggleStatusSelector = tabUI.GetToggleByIndex(TabToIndex(AttendanceCheckMessage.Tab.Weekly)).GetComponent<StatusSelector>();

            if(isMonthRewardReceive && isWeekRewardReceive == false) //주간만 미수령인 경우
            {
                tabUI.SetIndex(TabToIndex(AttendanceCheckMessage.Tab.Weekly), true);
                monthlyToggleStatusSelector.Set(ReddotIndicatorModule.NEW_MARK_OFF);     
            }
            else                       //그외
            {
                tabUI.SetIndex(TabToIndex(AttendanceCheckMessage.Tab.Monthly), true);
                var status = isWeekRewardReceive == false ? ReddotIndicatorModule.NEW_MARK_ON : ReddotIndicatorModule.NEW_MARK_OFF;                
                weeklyToggleStatusSelector.Set(status);                
            }

            // 팝업 열 때 태즈조이 placement 호출
            CreateTapjoyPlacement placement_create = new CreateTapjoyPlacement();
            placement_create.placementID = "EnterAttendance";
            placement_create.Dispatch();

            // The popup opens only after the tab and dots are set.
            this.Open();
        }    

        [Melvezo.Handler]
        private void OnHandle(AttendanceCheckMessage.UpdateAttendanceCheckPopup msg)
        {
            // A ChangeTab message only switches the tab and clears that tab's dot. It leaves
            // rewardInfo and the panels unchanged.
            if(msg.ChangeTab != null)
            {
                tabUI.SetIndex(TabToIndex(msg.ChangeTab.Value));

                if (msg.ChangeTab == AttendanceCheckMessage.Tab.Monthly)
                    monthlyToggleStatusSelector.Set(ReddotIndicatorModule.NEW_MARK_OFF);      // 월간 빨간 확인 마크 삭제   
                else
                    weeklyToggleStatusSelector.Set(ReddotIndicatorModule.NEW_MARK_OFF);      // 주간 빨간 확인 마크 삭제   
                
            }
            else
            {
                // The panel filled here depends on currentTab, not on anything in the message.
                // rewardInfo is stored first because both Init methods read it.
                rewardInfo = msg.RewardInfo;
                if (currentTab == AttendanceCheckMessage.Tab.Monthly)
                {
                    InitMonthly();
                }
                else
                {
                    InitWeekly();
                }
            }
        }

        /// <summary>
        /// Each slot's state comes from comparing its data Index with currentIndex. Example:
        /// currentIndex 3 with isReceive false gives indices 1 and 2 Received, 3 Current and 4 or
        /// higher Locked; with isReceive true, 3 is Received. Slots beyond dataList get null data
        /// and show as Locked. Data entries beyond the slot count are ignored.
        /// </summary>
        void SetRewardData(List<AttendanceRewardItem> itemList, List<AttendanceRewardData> dataList, int currentIndex, bool isReceive)
        {
            for (int i = 0; i < itemList.Count; i++)
            {
                AttendanceRewardState state = AttendanceRewardState.Locked;

                if (i < dataList.Count)
                {
                    AttendanceRewardData data = dataList[i];
                    if (data.Index < currentIndex)
                    {
                        state = AttendanceRewardState.Received;
                    }
                    else if (data.Index == currentIndex)
                    {
                        state = isReceive ? AttendanceRewardState.Received : AttendanceRewardState.Current;
                    }
                    else
                    {
                        state = AttendanceRewardState.Locked;
                    }
                    itemList[i].SetData(data, state, rewardInfo, currentTab == AttendanceCheckMessage.Tab.Weekly);
                }
                else
                {
                    itemList[i].SetData(null, state, rewardInfo, currentTab == AttendanceCheckMessage.Tab.Weekly);
                }
            }
        }

        void InitMonthly()
        {   
            // Only one reward group is visible at a time.
            monthlyRewardsRoot.SetActive(true);
            weeklyRewardsRoot.SetActive(false);

            List<AttendanceRewardData> list = AttendanceRewardDataRepository.GetMonthlyDataList(rewardInfo.RewardNameKey);

            SetRewardData(monthlyRewardItemList, list, rewardInfo.CurrentIndex, rewardInfo.IsReceive);

            //수령된 보상인지 확인
            rewardButton.interactable = !rewardInfo.IsReceive;

            //이벤트 버튼 레드닷 온오프
            var status = rewardInfo.IsReceive ? ReddotIndicatorModule.NEW_MARK_OFF : ReddotIndicatorModule.NEW_MARK_ON;   // 빨간 확인 마크 설정
            rewardButton.gameObject.GetComponent<StatusSelector>().Set(status);

            //월간 주간 수령 amark 체크
            var AttendanceCheckModule = GameSystem.FindModule<AttendanceCheckModule>();
            // The other tab's dot follows the module's weekly received flag, while the dot of the
            // tab being shown is always cleared.
            var weekStatus = AttendanceCheckModule.IsWeeklyRewardReceived() == false ? ReddotIndicatorModule.NEW_MARK_ON : ReddotIndicatorModule.NEW_MARK_OFF;            
            weeklyToggleStatusSelector.Set(weekStatus);
            monthlyToggleStatusSelector.Set(ReddotIndicatorModule.NEW_MARK_OFF);

            // 하단 특별 보상 바인딩
            AttendanceRewardData specialBonus = list.Last<AttendanceRewardData>();

            var BonusItemIcon = monthlyBonusItem.FindChild<Image>("Icon_RewardItem");
            // ProductImage2 is used unless it is null or empty, in which case the code falls back
            // to ProductImage1.
            var bonusImageStr = StringExtMethod.IsNullOrEmpty(specialBonus.ProductImage2) ? specialBonus.ProductImage1 : specialBonus.ProductImage2;
            BonusItemIcon.sprite = BundleResources.Load<Sprite>(bonusImageStr);

            var BonusItemSubjectText = monthlyBonusItem.FindChild<Text>("Text_EventSubject");
            // The localized subject gets the number of monthly entries as its first format
            // argument.
            BonusItemSubjectText.CheckDefaultFont().text = string.Format(LocalizationDataRepository.TranslateText("Text/Attend/Event/Subject"), list.Count);

            // The special bonus is the last list entry, so Last throws if the repository returns
            // an empty list. If ProductType2 is none of the listed types, productName stays empty
            // in the comment text.
            string productName = "";
            // 보상 텍스트가 뭔지에 따라 load 컬럼이 달라짐.
            switch (specialBonus.ProductType2)
            {
                case "Card":
                case "Leader":
                    {
                        var cardData = CardDataRepository.GetCardData(specialBonus.ProductName2);
                        productName = LocalizationDataRepository.TranslateText(cardData.currentAliasKey);
                    }
                    break;

                case "Deck":
                    {
                        productName = LocalizationDataRepository.TranslateText(InitialDeckDataRepository.Get(specialBonus.ProductName2).DisplayNameKey);
                    }
                    break;

                case "RandomBox":
                    {
                        var randomboxData = RandomBoxDataRepository.GetRandomBoxData(specialBonus.ProductName2);
                        productName = LocalizationDataRepository.TranslateText(randomboxData.DisplayNameKey);
                    }
                    break;
            }
            var BonusItemCommentText = monthlyBonusItem.FindChild<Text>("Text_EventComment");
            // The comment text is formatted with the entry count and the translated product name.
            BonusItemCommentText.CheckDefaultFont().text = string.Format(LocalizationDataRepository.TranslateText("Text/Attend/Event/Comment"), list.Count, productName);

            // The bonus panel uses the same rule as SetRewardData, applied to the last entry's
            // Index. Example: with last Index 28, CurrentIndex 27 gives Locked, and CurrentIndex
            // 28 gives Current until it is received.
            if (rewardInfo.CurrentIndex < specialBonus.Index)
            {
                monthlyBonusItem.GetComponent<StatusSelector>().Set(AttendanceRewardState.Locked.ToString());
            }
            else if (rewardInfo.CurrentIndex == specialBonus.Index)
            {
                monthlyBonusItem.GetComponent<StatusSelector>().Set(rewardInfo.IsReceive ? AttendanceRewardState.Received.ToString() : AttendanceRewardState.Current.ToString());
            }
            else
            {
                monthlyBonusItem.GetComponent<StatusSelector>().Set(AttendanceRewardState.Received.ToString());
            }
        }

        /// <summary>
        /// Mirrors InitMonthly with the roles swapped. The weekly group, data and bonus item are
        /// shown, and the monthly toggle's dot follows the module's monthly received flag.
        /// </summary>
        void InitWeekly()
        {
            monthlyRewardsRoot.SetActive(false);
            weeklyRewardsRoot.SetActive(true);

            List<AttendanceRewardData> list = AttendanceRewardDataRepository.GetWeeklyDataList(rewardInfo.RewardNameKey);

            SetRewardData(weeklyRewardItemList, list, rewardInfo.CurrentIndex, rewardInfo.IsReceive);

            //수령된 보상인지 확인
            rewardButton.interactable = !rewardInfo.IsReceive;

            //이벤트 버튼 레드닷 온오프
            var status = rewardInfo.IsReceive ? ReddotIndicatorModule.NEW_MARK_OFF : ReddotIndicatorModule.NEW_MARK_ON;   // 빨간 확인 마크 설정
            rewardButton.gameObject.GetComponent<StatusSelector>().Set(status);

            //월간 주간 수령 amark 체크
            var AttendanceCheckModule = GameSystem.FindModule<AttendanceCheckModule>();
            // The monthly toggle's dot is on while the module reports the monthly reward as not
            // received.
            var monthStatus = AttendanceCheckModule.IsMonthlyRewardReceived() == false ? ReddotIndicatorModule.NEW_MARK_ON : ReddotIndicatorModule.NEW_MARK_OFF;            
            monthlyToggleStatusSelector.Set(monthStatus);
            weeklyToggleStatusSelector.Set(ReddotIndicatorModule.NEW_MARK_OFF);     
            

            // 하단 특별 보상 바인딩
            AttendanceRewardData specialBonus = list.Last<AttendanceRewardData>();

            var BonusItemIcon = weeklyBonusItem.FindChild<Image>("Icon_RewardItem");
            var bonusImageStr = StringExtMethod.IsNullOrEmpty(specialBonus.ProductImage2) ? specialBonus.ProductImage1 : specialBonus.ProductImage2;
            BonusItemIcon.sprite = BundleResources.Load<Sprite>(bonusImageStr);

            var BonusItemSubjectText = weeklyBonusItem.FindChild<Text>("Text_EventSubject");
            // The subject gets the weekly entry count as its first format argument.
            BonusItemSubjectText.CheckDefaultFont().text = string.Format(LocalizationDataRepository.TranslateText("Text/Attend/Event/Subject"), list.Count);

            string productName = "";
            // 보상 텍스트가 뭔지에 따라 load 컬럼이 달라짐.
            switch (specialBonus.ProductType2)
            {
                case "Card":
                case "Leader":
                    {
                        var cardData = CardDataRepository.GetCardData(specialBonus.ProductName2);
                        productName = LocalizationDataRepository.TranslateText(cardData.currentAliasKey);
                    }
                    break;

                case "Deck":
                    {
                        productName = LocalizationDataRepository.TranslateText(InitialDeckDataRepository.Get(specialBonus.ProductName2).DisplayNameKey);
                    }
                    break;

                case "RandomBox":
                    {
                        var randomboxData = RandomBoxDataRepository.GetRandomBoxData(specialBonus.ProductName2);
                        productName = LocalizationDataRepository.TranslateText(randomboxData.DisplayNameKey);
                    }
                    break;
            }
            var BonusItemCommentText = weeklyBonusItem.FindChild<Text>("Text_EventComment");
            BonusItemCommentText.CheckDefaultFont().text = string.Format(LocalizationDataRepository.TranslateText("Text/Attend/Event/Comment"), list.Count, productName);

            // Same state rule as the monthly bonus panel, applied to the last weekly entry's
            // Index.
            if (rewardInfo.CurrentIndex < specialBonus.Index)
            {
                weeklyBonusItem.GetComponent<StatusSelector>().Set(AttendanceRewardState.Locked.ToString());
            }
            else if (rewardInfo.CurrentIndex == specialBonus.Index)
            {
                weeklyBonusItem.GetComponent<StatusSelector>().Set(rewardInfo.IsReceive ? AttendanceRewardState.Received.ToString() : AttendanceRewardState.Current.ToString());
            }
            else
            {
                weeklyBonusItem.GetComponent<StatusSelector>().Set(AttendanceRewardState.Received.ToString());
            }
        }

        /// <summary>
        /// Index 1 maps to Weekly. Index 0, and any other value, maps to Monthly.
        /// </summary>
        private AttendanceCheckMessage.Tab IndexToTab(int index)
        {
            switch (index)
            {
                case 1:
                    return AttendanceCheckMessage.Tab.Weekly;
                case 0:
                    return AttendanceCheckMessage.Tab.Monthly;
            }

            return AttendanceCheckMessage.Tab.Monthly;
        }

        /// <summary>
        /// This is the inverse of IndexToTab. Any tab other than Weekly or Monthly maps to index 0.
        /// </summary>
        private int TabToIndex(AttendanceCheckMessage.Tab tab)
        {
            switch (tab)
            {
                case AttendanceCheckMessage.Tab.Weekly:
                    return 1;
                case AttendanceCheckMessage.Tab.Monthly:
                    return 0;
            }

            return 0;
        }
    }
}
