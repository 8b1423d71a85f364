/*
 * Shows the results after an infinity-mode stage. Reward row types render one stage's first-win or
 * repeat-win reward table into a fixed set of child slots, hiding unused slots. The popup shows
 * the stage and next-stage texts, icons for the next stage's rewards and, when there are drop
 * rewards, a button that opens their total list. The earned rewards go to PlayRewardModule for
 * presentation, and the confirm button and background stay disabled until that module sends
 * ExitPlayReward. Initialize fills and opens the popup, and its callback runs on close.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using ClientMV.Sound;
using Melvezo;
using ClientMV.UI.StateSelector;
using ClientMV.Localization;
using ClientMV.Data;
using ClientMV.UI.Modal;
using ClientMV.ReddotIndicator;

namespace ClientMV.UI.InfinityMode
{
    using static ClientMV.Data.DB;
    public class InfinityModeRewardScrollData : IScrollItemData
    {
        public InfinityStageData StageData;
        public bool IsCurrent;
        public bool IsFirstReward;
        
        //Additional Info
        public int WaveNumber;
    }
    
    public class InfinityModeRewardScrollItem : ScrollItem
    {
        [SceneObject("./Text_Wave")]
        private Text waveNameText;
        [SceneObject("./RewardGroup")]
        private Transform rewardGroup;
        public override void SetData(IScrollItemData scrollData)
        {
            var info = scrollData as InfinityModeRewardScrollData;

            // The wave label shows WaveNumber rather than the stage's own number.
            waveNameText.text = info.WaveNumber.ToString();

            // IsFirstReward picks the first-clear table; otherwise the repeat-clear table is used.
            var rewardTableName = info.IsFirstReward ? info.StageData.FirstWinReward : info.StageData.RepeatWinReward;

            var rewardData = RewardDataRepository.GetRewardData(rewardTableName);
            // A missing reward table yields an empty list, which hides every child.
            var rewardList = rewardData == null ? new List<ProductData>() : rewardData.ToAvailableList();

            // Children are filled in order and the rest are hidden; 3 rewards over 5 children show
            // 3 and hide 2. Rewards beyond the child count are not shown.
            for (var i = 0; i < rewardGroup.childCount; i++)
            {
                var child = rewardGroup.GetChild(i);
                
                if (i < rewardList.Count)
                {
                    child.SetActive(true);
                    
                    var data = rewardList[i];
                    
                    child.FindChildByName<RewardIcon>("RewardIcon").SetData(data);
                    child.FindChildByName<Text>("Text").text = data.Count.ToString();
                }
                
                else
                {
                    child.SetActive(false);
                }
            }
        }
    }

    public class InfinityModeRewardData : IScrollItemData
    {
        public InfinityStageData StageData;
        public bool IsCurrent;
        public bool IsFirstReward;
        
    }

    public class InfinityModeRewardItem : ScrollItem
    {
        [SceneObject("./")]
        private StateSelector_V3 selector;
        [SceneObject("./Text_Arena")]
        private Text arenaNameText;
        [SceneObject("./Text_ArenaNumber")]
        private Text arenaNumberText;
        [SceneObject("./PlusIcon")]
        private Transform plusIcon;
        
        private List<RewardSlot_V2> rewardSlotList;

        protected override void Awake()
        {
            base.Awake();
            // Slots are collected once, in hierarchy order, and SetData fills them in that order.
            rewardSlotList = new List<RewardSlot_V2>(GetComponentsInChildren<RewardSlot_V2>());
        }

        public override void SetData(IScrollItemData scrollData)
        {
            var data = scrollData as InfinityModeRewardData;
            
            SetData(data);
        }

        public void SetData(InfinityModeRewardData data)
        {
            // Only the current stage gets the "Current" state; every other row shows "Locked".
            if (data.IsCurrent)
            {
                selector.Set("Current");
            }
            else
            {
                selector.Set("Locked");
            }
            
            arenaNameText.SetTextTranslator("Text/DuelTypeName/Floor");
            arenaNumberText.text = data.StageData.Number.ToString();
            var rewardTableName = data.IsFirstReward ? data.StageData.FirstWinReward : data.StageData.RepeatWinReward;

            // An empty table name uses a fresh RewardData instead of a repository lookup.
            var rewardData = string.IsNullOrEmpty(rewardTableName) ? new RewardData() : RewardDataRepository.GetRewardData(rewardTableName);
            var rewardList = rewardData.ToAvailableList();
            
            for (var i = 0; i < rewardSlotList.Count; ++i)
            {
                var slot = rewardSlotList[i];

                if (i < rewardList.Count)
                {
                    slot.SetActive(true);
                    slot.SetData(rewardList[i]);
                }
                else
                {
                    slot.SetActive(false);
                }
            }

            // The plus icon is always hidden for these rows.
            plusIcon.SetActive(false);
        }
    }

    /// <summary>
    /// 인피니티모드 보상 팝업.
    /// </summary>
    public class InfinityModeRewardPopup : BasePopup
    {
        [SceneObject("./Background")]
        private BackgroundTrigger bgTrigger;

        [SceneObject("./StageText")]
        private TextTranslator stageText;
        [SceneObject("./NextStageText")]
        private TextTranslator nextStageText;

        [SceneObject("./Product")]
        private GameObject currentRewardGroup;
        [SceneObject("./PlusSlot")]
        private GameObject plusSlotPrefab;

        [SceneObject("./NextWaveGroup/RewardsItemGroup")]
        private Transform nextRewardGroup;
        [SceneObject("./NextWaveGroup/RewardsItemGroup/RewardSample")]
        private GameObject nextRewardItem;

        [SceneObject("./ConfirmButton")]
        private Button confirmButton;
        
        [SceneObject("./Button_AdditionalReward")]
        private Button additionalRewardButton;
        /// <summary>
        /// Same object as the button above, read through its state selector for the new-mark state.
        /// </summary>
        [SceneObject("./Button_AdditionalReward")]
        private StateSelector_V3 additionalRewardButtonSelector;

        [Injection]
        private PlayRewardModule playReward;

        protected override void Awake()
        {
            base.Awake();

            confirmButton.onClick.AddListener(() =>
            {
                SoundModule.PlayUISound(UISound.Confirm, confirmButton);
                Close();
            });

            // Both stay disabled so the popup can't be dismissed while the reward presentation
            // runs; the ExitPlayReward handler enables them.
            bgTrigger.enabled = false;
            confirmButton.interactable = false;
        }

        [Handler]
        void OnHandle(PlayRewardModule.ExitPlayReward msg)
        {
            bgTrigger.enabled = true;
            confirmButton.interactable = true;
        }

        /// <summary>
        /// Sets up and opens the popup. It must be called once with the cleared stage id, the
        /// earned and dropped reward lists, a close callback, and the effect parent and layer. A
        /// skip run shows the auto-run label instead of the stage number.
        /// </summary>
        public void Initialize(int stageId, List<IEnumerable<MailRewardData>> rewardList, List<IEnumerable<MailRewardData>> dropRewardList, Action callback, Transform effectParent, int effectLayer, bool isSkip)
        {
            OnClose = callback;

            // Drop rewards are flattened to product data and decide whether the extra reward
            // button appears.
            InitializeDropRewards(ProductData.CreateProductDataList(dropRewardList));

            var stageData = InfinityModeDataRepository.GetStageData(stageId);

            //Text
            if (!isSkip)
            {
                stageText.SetStringFormatArgs(stageData.Number);
            }
            else
            {
                stageText.SetTextTranslator("Text/InfinityMode/DuelScene/AutoInstantButton");
            }

            stageText.ApplyTranslate();

            // The next stage number is the current one plus 1, so stage 14 shows 15. The next
            // rewards below are looked up by stageId + 1.
            nextStageText.SetStringFormatArgs(stageData.Number + 1);
            nextStageText.ApplyTranslate();

            //Next rewards

            var rewards = GetNextRewards(stageId + 1);

            //대표 카드는 제외합니다.
            rewards.RemoveAll(data => data.Type == ProductType.Leader);

            // Each remaining reward clones the inactive sample under the group and shows its icon
            // and count.
            foreach (var data in rewards)
            {
                var obj = Instantiate(nextRewardItem, nextRewardGroup);
                obj.SetActive(true);

                obj.FindChildByName<RewardIcon>("RewardIcon").SetData(data);
                obj.FindChildByName<Text>("Text").text = data.Count.ToString();
            }

            // A level-up popup is queued behind the reward presentation. Closing it dispatches
            // OnClosePopup so the module can continue.
            if (new IsLevelUp().Query())
            {
                playReward.EnqueuePopupAction(() =>
                {
                    var msg = new LevelUpPopupMessage
                    {
                        OnClickClose = () =>
                        {
                            var closeMsg = new PlayRewardModule.OnClosePopup();
                            closeMsg.Dispatch();
                        }
                    };

                    msg.Dispatch();
                });
            }

            // The slot objects and effect layer are given to the module before the rewards, then
            // the presentation starts and the popup opens.
            playReward.InitializeGameObject(currentRewardGroup, plusSlotPrefab);
            playReward.InitializeEffectLayer(effectParent, effectLayer);
            playReward.Initialize(rewardList);
            playReward.PlayPresentationWithoutUserProfile();
            Open();
        }

        private void InitializeDropRewards(List<ProductData> dropRewardsProductList)
        {
            // With no drop rewards the button is hidden; otherwise it shows the new mark until
            // tapped.
            if (dropRewardsProductList.Count < 1)
            {
                additionalRewardButton.SetActive(false);
            }
            else
            {
                additionalRewardButton.SetActive(true);
                additionalRewardButtonSelector.Set(ReddotIndicatorModule.NEW_MARK_ON);
             
                // Each tap clears the new mark and opens the total reward popup with the dropped
                // products.
                additionalRewardButton.onClick.AddListener(() =>
                {
                    additionalRewardButtonSelector.Set(ReddotIndicatorModule.NEW_MARK_OFF);
                    SoundModule.PlayUISound(UISound.Click, additionalRewardButton.gameObject);

                    var totalPopup = new ModalModule.OpenInfinityTotalRewardPopup
                    {
                        RewardList = dropRewardsProductList,
                        StageId = 0
                    };

                    totalPopup.Dispatch();
                });
            }
        }

        /// <summary>
        /// Picks the first-win table unless the lifetime highest finished Normal infinity stage id
        /// is at least nextStageID. A last finished id of 20 gives the repeat table for stage 18
        /// and the first-win table for stage 21.
        /// </summary>
        private List<ProductData> GetNextRewards(int nextStageID)
        {
            var stageData = InfinityModeDataRepository.GetStageData(nextStageID);
            
            var rewardTableName = stageData.FirstWinReward;
            
            var maxFinishedQuery = new StoryHistoryModule.GetLifetimeMaxFinishedQuery(EvtaRel.Duel.DuelType.Infinity, StageDifficulty.Normal);
            
            if (maxFinishedQuery.Query() && maxFinishedQuery.LastID >= nextStageID)
            {
                rewardTableName = stageData.RepeatWinReward;
            }

            // An empty table name gives an empty RewardData, so the list comes back empty.
            var rewardData = string.IsNullOrEmpty(rewardTableName) ? new RewardData() : RewardDataRepository.GetRewardData(rewardTableName);
            
            return rewardData.ToAvailableList();
        }
    }
}
