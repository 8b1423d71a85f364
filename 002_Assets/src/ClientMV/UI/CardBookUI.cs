/*
 * Drives the card collection screen with three tabs (team cards, minions, season cards). Tab
 * changes become ChangeTab messages, and the screen redraws from the UpdateCollections or
 * UpdateMinionCollections replies. Each reply fills the scroll list, shows an owned/total count,
 * labels the sort button and refreshes the red-dot marks on the tabs. Tab switches after the first
 * are pushed as history entries that replay through the private ChangeTabUI message. The minion
 * reply also stores reward data. UpdateMinionRewards lays that data out as a row of gauge items,
 * with repeat goals followed by one final goal, whenever minion data or a minion scroll item
 * updates.
 */
using System;
using Melvezo;
using ZenviRen;
using ClientMV.Protocol;
using ClientMV.Sound;
using ClientMV.UI.Tab;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using ClientMV.Data;
using static ClientMV.Data.DB;
using ClientMV.ReddotIndicator;
using ClientMV.Localization;
using ClientMV.UI.Modal;
using SELRINOR.Network;

namespace ClientMV.UI
{
    public class CardBookUI : MVUIPartBehaviour
    {
        public class Initialize : MessageBase
        {
            public bool HasNotReceivedTeamReward;
            public bool HasNotReceivedMinionReward;
            public bool HasNotReceivedSeasonReward;
        }

        public class ChangeTab : MessageBase
        {
            public CollectionType Type;
        }

        private class ChangeTabUI : MessageBase
        {
            public int Index;
        }

        public class UpdateCollections : MessageBase
        {
            public SortType SortType;
            public List<CollectionsScrollData> DataList;
            public bool HasNotReceivedTeamReward;
            public bool HasNotReceivedMinionReward;
            public bool HasNotReceivedSeasonReward;
        }

        public class UpdateMinionCollections : MessageBase
        {
            public SortType SortType;
            public List<CollectionsScrollData> DataList;
            public bool HasNotReceivedTeamReward;
            public bool HasNotReceivedMinionReward;
            public bool HasNotReceivedSeasonReward;
            public MinionRewardData MinionRewardData;
        }

        /// <summary>
        /// Reward layout for the minion tab. Name keys the user's progress row and the reward
        /// entries Name_Repeat and Name_Complete. HaveCardNameList.Count is the progress value.
        /// Rewards supplies max and an optional period.
        /// </summary>
        public class MinionRewardData
        {
            public string Name;
            public ProgressRewardData Rewards;
            public List<string> HaveCardNameList;
            public string RewardImage;
        }

        [SceneObject("./TopText")]
        private GameObject description;
        [SceneObject("./SortingGroup")]
        private GameObject sortingGroup;
        [SceneObject("./Content/CollectionGaugeGroup")]
        private GameObject gaugeGroup;

        [SceneObject("./SortingGroup/CardNumberText")]
        private Text CardCountText;
        [SceneObject("./SortPopupPos")]
        private Transform sortPopupPos;
        [SceneObject("./SortButton")]
        private Button sortButton;
        [SceneObject("./SortButton/Text")]
        private Text sortButtonText;

        [SceneObject("./TabUI/MenuTab")]
        private TabUI tabUI;
        [SceneObject("./ScrollRect")]
        private MVScrollRect scrollRect;
        [SceneObject("./CardPointUI")]
        private CardPointUI cardPointUI;

        [Injection]
        private ServerDataModule serverData;

        /// <summary>
        /// Rebuilt from the children of gaugeGroup each time UpdateMinionRewards runs.
        /// </summary>
        private List<CollectionRewardItem> rewardList;
        /// <summary>
        /// Kept between messages so that a minion scroll item update can redraw the gauges. It
        /// stays null until the first UpdateMinionCollections arrives, and while it is null
        /// UpdateMinionRewards does nothing.
        /// </summary>
        private MinionRewardData minionRewardData;
        /// <summary>
        /// Stays false until the first tab change, so the selection made during Initialize is not
        /// recorded as a history step.
        /// </summary>
        private bool isTabInited = false;

        private SortType sortType = SortType.Rarity;

        /// <summary>
        /// Total width in UI units, split among the visible reward gauges.
        /// </summary>
        private readonly int TOTAL_GAUGE_WIDTH = 600;

        /// <summary>
        /// Maps each collection type to its tab position. OnChangeTab switches on the same literal
        /// positions 0, 1 and 2, so the two must be changed together.
        /// </summary>
        private readonly Dictionary<CollectionType, int> tabIndex = new Dictionary<CollectionType, int>();

        protected override void Awake()
        {
            base.Awake();

            sortButton.onClick.AddListener(() =>
            {
                SoundModule.PlayUISound(UISound.Click, sortButton.gameObject);
                // Every SortType except None, Level, Star, Season and Upradeable is offered. The
                // modal also receives the current type and an anchor position.
                List<SortType> values =
                    Enum.GetValues(typeof(SortType)).Cast<SortType>()
                        .ToList();
                values.Remove(SortType.None);
                values.Remove(SortType.Level);
                values.Remove(SortType.Star);
                values.Remove(SortType.Season);
                values.Remove(SortType.Upradeable);
                ModalModule.OpenCardSortPopup popupMsg = new ModalModule.OpenCardSortPopup();
                popupMsg.Current = sortType;
                popupMsg.List = values;
                popupMsg.Position = sortPopupPos.position;
                popupMsg.Dispatch();
            });

            // Every tab change runs OnChangeTab, which dispatches ChangeTab. From the second
            // change on, it also pushes a history entry whose action dispatches ChangeTabUI with
            // that index, so the entry can reselect the tab later.
            tabUI.onValueChange.AddListener(index =>
            {
                OnChangeTab(index);
                if (isTabInited)
                {
                    MVStateModule.AddHistory msg = new MVStateModule.AddHistory();
                    msg.Name = "Tab";
                    msg.Action = () =>
                    {
                        ChangeTabUI msgUI = new ChangeTabUI();
                        msgUI.Index = index;
                        msgUI.Dispatch();
                    };
                    msg.Dispatch();
                }
                
                isTabInited = true;
            });

            FeatureOption cardPointOption = FeatureMatrix.Get("CardPoint");
            cardPointUI.SetActive(cardPointOption == FeatureOption.Enable);
            
            tabIndex.Add(CollectionType.TeamCard, 0);
            tabIndex.Add(CollectionType.Minion, 1);
            tabIndex.Add(CollectionType.SeasonCard, 2);
        }

        [Handler]
        private void Handler(Initialize msg)
        {
            // Initialize always selects the team tab and then sets the red dots from the three
            // reward flags.
            tabUI.SetIndex(tabIndex[CollectionType.TeamCard], true);
            UpdateIndicatorStatus(msg.HasNotReceivedTeamReward, msg.HasNotReceivedMinionReward, msg.HasNotReceivedSeasonReward);
        }

        [Handler]
        private void Handler(UpdateCollections msg)
        {
            this.sortType = msg.SortType;

            scrollRect.SetData(msg.DataList);
            // Counts are summed across all groups. For example, groups with 3 of 5 and 2 of 4
            // owned show "5/9", and an empty list shows "0/0".
            int total = 0;
            foreach (CollectionsScrollData value in msg.DataList)
            {
                total += value.CardDataList.Count;
            }

            int have = 0;
            foreach (CollectionsScrollData value in msg.DataList)
            {
                have += value.HaveCardNameList.Count;
            }

            CardCountText.CheckDefaultFont().text = $"{have}/{total}";
            sortButtonText.CheckDefaultFont().text = CardListHelper.GetSortText(this.sortType);
            
            UpdateIndicatorStatus(msg.HasNotReceivedTeamReward, msg.HasNotReceivedMinionReward, msg.HasNotReceivedSeasonReward);
        }

        [Handler]
        private void Handler(UpdateMinionCollections msg)
        {
            // Does the same work as the UpdateCollections handler, but also stores the reward data
            // and redraws the gauges from it.
            this.sortType = msg.SortType;
            this.minionRewardData = msg.MinionRewardData;

            scrollRect.SetData(msg.DataList);
            int total = 0;
            foreach (CollectionsScrollData value in msg.DataList)
            {
                total += value.CardDataList.Count;
            }

            int have = 0;
            foreach (CollectionsScrollData value in msg.DataList)
            {
                have += value.HaveCardNameList.Count;
            }

            CardCountText.CheckDefaultFont().text = $"{have}/{total}";
            sortButtonText.CheckDefaultFont().text = CardListHelper.GetSortText(this.sortType);

            UpdateIndicatorStatus(msg.HasNotReceivedTeamReward, msg.HasNotReceivedMinionReward, msg.HasNotReceivedSeasonReward);
            UpdateMinionRewards();
        }

        [Handler]
        private void OnHandler(CollectionsScrollItem.UpdateScrollItem msg)
        {
            // Only minion items refresh the gauges, using the reward data stored by the last
            // UpdateMinionCollections.
            if (msg.Name == "Minion")
            {
                UpdateMinionRewards();
            }
        }

        [Handler]
        private void OnHandler(ChangeTabUI msg)
        {
            // Replays a history entry by moving the tab highlight and then re-running that tab's
            // header setup and ChangeTab dispatch.
            tabUI.SetIndex(msg.Index);
            OnChangeTab(msg.Index);
        }
        
        /// <summary>
        /// Chooses which header elements show for each tab, then asks for that tab's data. Only the
        /// team tab shows the description and only the season tab shows sorting. The gauge row is
        /// hidden here for every tab and appears again only when UpdateMinionRewards runs with
        /// data. Indices outside 0 to 2 do nothing.
        /// </summary>
        private void OnChangeTab(int index)
        {
            switch (index)
            {
                case 0:
                    description.SetActive(true);
                    sortingGroup.SetActive(false);
                    gaugeGroup.SetActive(false);
                    ChangeTab teamMsg = new ChangeTab();
                    teamMsg.Type = CollectionType.TeamCard;
                    teamMsg.Dispatch();
                    break;
                case 1:
                    description.SetActive(false);
                    sortingGroup.SetActive(false);
                    gaugeGroup.SetActive(false);
                    ChangeTab minionMsg = new ChangeTab();
                    minionMsg.Type = CollectionType.Minion;
                    minionMsg.Dispatch();
                    break;
                case 2:
                    description.SetActive(false);
                    sortingGroup.SetActive(true);
                    gaugeGroup.SetActive(false);
                    ChangeTab seasonMsg = new ChangeTab();
                    seasonMsg.Type = CollectionType.SeasonCard;
                    seasonMsg.Dispatch();
                    break;
                default:
                    break;
            }
        }

        private void UpdateIndicatorStatus(bool team, bool minion, bool season)
        {
            Toggle teamCardToggle = tabUI.GetToggleByIndex(tabIndex[CollectionType.TeamCard]);
            Toggle minionToggle = tabUI.GetToggleByIndex(tabIndex[CollectionType.Minion]);
            Toggle seasonCardToggle = tabUI.GetToggleByIndex(tabIndex[CollectionType.SeasonCard]);
            
            // A red dot shows only when the tab has an unclaimed reward and is not the selected
            // tab, so the open tab never marks itself.
            string teamStatus = team && !teamCardToggle.isOn ? ReddotIndicatorModule.NEW_MARK_ON : ReddotIndicatorModule.NEW_MARK_OFF;
            string minionStatus = minion && !minionToggle.isOn ? ReddotIndicatorModule.NEW_MARK_ON : ReddotIndicatorModule.NEW_MARK_OFF;
            string seasonStatus = season && !seasonCardToggle.isOn ? ReddotIndicatorModule.NEW_MARK_ON : ReddotIndicatorModule.NEW_MARK_OFF;
            
            teamCardToggle.GetComponent<StatusSelector>().Set(teamStatus);
            minionToggle.GetComponent<StatusSelector>().Set(minionStatus);
            seasonCardToggle.GetComponent<StatusSelector>().Set(seasonStatus);
        }
        
        private void UpdateMinionRewards()
        {
            // Nothing is drawn before minion reward data has arrived.
            if (minionRewardData == null)
                return;

            // Minion gauges replace the sorting group in the header.
            sortingGroup.SetActive(false);
            gaugeGroup.SetActive(true);

            rewardList = new List<CollectionRewardItem>(gaugeGroup.GetComponentsInChildren<CollectionRewardItem>());

            int maxReward = minionRewardData.Rewards.max;
            // With no period, the whole range is a single step, because the period becomes max.
            int plusRewardPeriod = minionRewardData.Rewards.period ?? minionRewardData.Rewards.max;

            // minionCount starts as the number of whole periods in max and ends as the index of
            // the final item, which also equals the number of repeat items. For example, max 10
            // with period 5 gives 2, and since 10 divides evenly the last period is the final
            // goal, so the count drops to 1: one repeat item at goal 5 and the final item at goal
            // 10. Max 12 with period 5 stays at 2, giving repeat goals 5 and 10 and a final goal
            // of 12.
            int minionCount = maxReward / plusRewardPeriod;
            int haveCountList = minionRewardData.HaveCardNameList.Count;
            // Caps the count against the available gauge items so that the final item still has a
            // slot to occupy.
            if (minionCount > rewardList.Count || (minionCount == rewardList.Count && (maxReward % plusRewardPeriod) != 0))
                minionCount = rewardList.Count - 1;
            if ((maxReward % plusRewardPeriod) == 0)
                minionCount--;

            // All items are hidden first; only those filled below are shown again.
            foreach (var dummy in rewardList)
                dummy.SetActive(false);

            // When the user has no progress row for this name, only the first item can become
            // Current.
            ProgressRewardRow progressRewardRow = serverData.User.ProgressRewardRow.ReadByKey(minionRewardData.Name);

            bool currentRewardFound = false;
            for (int i = 0; i < minionCount; i++)
            {
                int goal = (i + 1) * plusRewardPeriod;
                // Each gauge fills with the cards owned beyond the earlier goals. With period 5
                // and 7 cards, item 0 gets 7/5 = 1.4 and item 1 gets 2/5 = 0.4. Values above 1 are
                // passed on as they are.
                int count = Mathf.Max(haveCountList - (i * plusRewardPeriod), 0);
                float gaugeValue = count / (plusRewardPeriod * 1.0f);
                CollectionRewardItem.RewardState state = CollectionRewardItem.RewardState.Locked;
                if (progressRewardRow != null)
                {
                    // Goals below lastReward + period count as Received. With lastReward 5 and
                    // period 5, goal 5 is Received and goal 10 can become Current. Only the first
                    // filled goal that is not yet received becomes Current; later filled goals
                    // stay Locked.
                    int rewardLastCount = progressRewardRow.lastReward + plusRewardPeriod;
                    if (goal < rewardLastCount)
                    {
                        state = CollectionRewardItem.RewardState.Received;
                    }
                    else if (goal >= rewardLastCount && gaugeValue >= 1.0f && currentRewardFound == false)
                    {
                        state = CollectionRewardItem.RewardState.Current;
                        currentRewardFound = true;
                    }
                }
                else if (i == 0 && gaugeValue >= 1.0f && currentRewardFound == false)
                {
                    state = CollectionRewardItem.RewardState.Current;
                    currentRewardFound = true;
                }

                rewardList[i].SetActive(true);
                RewardData rewardData =
                    RewardDataRepository.GetRewardData(minionRewardData.Name + "_Repeat");
                rewardList[i].SetData(minionRewardData.Name, rewardData, goal, gaugeValue, state,
                    minionRewardData.RewardImage);
            }

            int finalGoal = minionRewardData.Rewards.max;
            // The final item covers whatever remains of the range after the repeat goals. With max
            // 12, period 5 and two repeat items, 11 cards give 1 over a span of 2, which is 0.5.
            int finalCount = Mathf.Max(haveCountList - (minionCount * plusRewardPeriod), 0);
            float finalGaugeValue = (finalCount * 1.0f) / (minionRewardData.Rewards.max - (minionCount * plusRewardPeriod * 1.0f));
            CollectionRewardItem.RewardState finalState = CollectionRewardItem.RewardState.Locked;
            CollectionModule collectionModule = GameSystem.FindModule<CollectionModule>();
            if (progressRewardRow != null)
            {
                // The final item is Received once lastReward has reached max and the collection
                // module reports nothing more to acquire at this card count. Otherwise it is
                // Current when filled and no earlier item is already Current.
                bool isMaxReward = progressRewardRow.lastReward >= minionRewardData.Rewards.max;
                if (isMaxReward && !collectionModule.IsAcquirable(progressRewardRow, minionRewardData.Rewards, haveCountList))
                {
                    finalState = CollectionRewardItem.RewardState.Received;
                }
                else if (finalGoal >= minionRewardData.Rewards.max && finalGaugeValue >= 1.0f && currentRewardFound == false)
                {
                    finalState = CollectionRewardItem.RewardState.Current;
                }
            }
            else if (minionCount == 0 && finalGaugeValue >= 1.0f && currentRewardFound == false)
            {
                finalState = CollectionRewardItem.RewardState.Current;
            }

            rewardList[minionCount].SetActive(true);
            RewardData finalRewardData =
            RewardDataRepository.GetRewardData(minionRewardData.Name + "_Complete");
            rewardList[minionCount].SetData(minionRewardData.Name, finalRewardData, finalGoal, finalGaugeValue,
                finalState, minionRewardData.RewardImage);

            // Splits the total width evenly among the shown items and adds 5; two items each get
            // 600/2 + 5 = 305. Every item in rewardList receives this width, including hidden
            // ones.
            float width = (TOTAL_GAUGE_WIDTH / (float)(minionCount + 1)) + 5f;
            for (int i = 0; i < rewardList.Count; i++)
            {
                rewardList[i].SetGaugeMaxWidth(width);
            }
        }
    }
}
