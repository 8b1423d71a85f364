/*
 * Shows one event quest as a scroll row: title, comment, as many objective rows and reward slots
 * as the prefab holds, an overall percentage and a receive button. Awake caches the objective
 * items and builds one RewardItem per reward child. SetData then fills them from an
 * EventQuestScrollData and sets the row state. Clicking receive disables the button and dispatches
 * ReceiveReward with the row's current news item and quest name.
 */
using ClientMV.Data;
using ClientMV.Localization;
using ClientMV.Protocol;
using ClientMV.Sound;
using ClientMV.UI.StateSelector;
using Melvezo;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

namespace ClientMV.UI
{
    /// <summary>
    /// Per-quest data passed to EventQuestScrollItem.SetData; IsReceive marks a reward already
    /// claimed.
    /// </summary>
    public class EventQuestScrollData : IScrollItemData
    {
        public EventNewsItem EventNewsItem;
        public string QuestName;
        public EventQuestUIData EventQuestUIData;
        public List<EventQuestObjectiveUIData> ObjectiveDataList = new List<EventQuestObjectiveUIData>();
        public bool IsReceive = false;
    }

    public class EventQuestScrollItem : ScrollItem
    {
        #region MessageBase
        /// <summary>
        /// Sent on a receive click, naming the quest by its news item and quest name.
        /// </summary>
        public class ReceiveReward : MessageBase
        {
            public EventNewsItem EventNewsItem;
            public string QuestName;
        }
        #endregion

        #region SceneObject
        [SceneObject("./")]
        StateSelector_V3 selector = null;

        [SceneObject("./Text_Title")]
        Text titleText = null;
        [SceneObject("./Text_Comment")]
        Text commentText = null;
        [SceneObject("./Text_Progress")]
        Text progressText = null;

        [SceneObject("./CheckBoxContents")]
        Transform objectiveGroup = null;

        [SceneObject("./Button_ReceiveItem")]
        Button receiveButton = null;
        [SceneObject("./Button_ReceiveItem")]
        StatusSelector receiveButtonSelector = null;

        [SceneObject("./RewardList")]
        Transform rewardGroup = null;
        #endregion

        /// <summary>
        /// Set by SetData and read by the receive click, so SetData must run before the button is
        /// used.
        /// </summary>
        EventQuestScrollData data = null;
        List<EventQuestObjectiveItem> objectiveItemList = null;
        List<RewardItem> rewardItemList = null;

        #region MonoBehaviour
        protected override void Awake()
        {
            base.Awake();

            receiveButton.onClick.AddListener(() =>
            {
                if (receiveButtonSelector != null)
                {
                    receiveButtonSelector.Set("Off");
                }
                // The button stays disabled until a later SetData evaluates it again, which blocks
                // repeat claims from repeated clicks.
                receiveButton.interactable = false;

                new ReceiveReward
                {
                    EventNewsItem = data.EventNewsItem,
                    QuestName = data.QuestName,
                }.Dispatch();

                SoundModule.PlayUISound(UISound.Confirm, this.gameObject);
            });

            this.objectiveItemList = new List<EventQuestObjectiveItem>(objectiveGroup.GetComponentsInChildren<EventQuestObjectiveItem>());
            this.rewardItemList = new List<RewardItem>();
            // Each reward child must hold a RewardIcon and a child named Text that carries a Text
            // component.
            for (int i = 0; i < rewardGroup.childCount; i++)
            {
                rewardItemList.Add(new RewardItem
                {
                    Root = rewardGroup.GetChild(i).gameObject,
                    RewardIcon = rewardGroup.GetChild(i).GetComponentInChildren<RewardIcon>(),
                    CountText = rewardGroup.GetChild(i).FindChildByName("Text").GetComponent<Text>(),
                });
            }
        }
        #endregion

        #region public
        public override void SetData(IScrollItemData scrollData)
        {
            this.data = scrollData as EventQuestScrollData;

            EventQuestUIData data = this.data.EventQuestUIData;
            List<EventQuestObjectiveUIData> objectiveDataList = this.data.ObjectiveDataList;

            titleText.SetTextTranslator(data.TitleKey);
            commentText.SetTextTranslator(data.CommentKey);
            // Hides the comment when its key translates to empty text.
            commentText.SetActive(commentText.text.IsNullOrEmpty() == false);

            // 목표
            int totalProgress = 0;
            int maxProgress = 0;
            for (int i = 0; i < objectiveItemList.Count; i++)
            {
                var item = objectiveItemList[i];
                // Objective data beyond the number of prefab rows is neither shown nor counted in
                // the percentage.
                if (i < objectiveDataList.Count)
                {
                    var itemData = objectiveDataList[i];
                    item.SetActive(true);
                    item.SetData(itemData);

                    totalProgress += itemData.ProgressCount;
                    maxProgress += itemData.MaxCount;
                }
                else
                {
                    item.SetActive(false);
                }
            }

            // 진행도
            totalProgress = Mathf.Min(totalProgress, maxProgress);
            // Sums only the shown objectives and clamps the total to the maximum: objectives 1/2
            // and 3/3 give 4 of 5, shown as 80%, and any excess over the total maximum still shows
            // 100%.
            progressText.text = $"{Mathf.FloorToInt((float)totalProgress / maxProgress * 100)}%";

            // 보상받기
            bool isActive = this.data.IsReceive == false && objectiveDataList.Exists(x => x.ProgressCount < x.MaxCount) == false;
            // Active only when the reward is not yet received and no objective is below its
            // maximum; an empty objective list also passes this check.
            receiveButtonSelector.Set(isActive ? "On" : "Off");
            receiveButton.interactable = isActive;

            SetState();
            SetRewardList();
        }
        #endregion

        #region private
        /// <summary>
        /// A received quest shows completed and forces the button Off. Otherwise only the first
        /// sibling under the parent shows default, and every later one shows locked.
        /// </summary>
        private void SetState()
        {
            if (data.IsReceive == true)
            {
                selector.Set("EventQuestCompleted");
                receiveButtonSelector.Set("Off");
            }
            else
            {
                int siblingIndex = transform.GetSiblingIndex();
                if (siblingIndex == 0)
                {
                    selector.Set("EventQuestDefault");
                }
                else
                {
                    selector.Set("EventQuestLocked");
                }
            }
        }

        private void SetRewardList()
        {
            List<ProductData> rewardList = data.EventQuestUIData.RewardList;
            // Sorts the quest's own reward list in place, so the sorted order stays in the data
            // for later calls.
            rewardList.Sort(ProductData.Comparision);

            for (int i = 0; i < rewardItemList.Count; i++)
            {
                RewardItem rewardItem = rewardItemList[i];
                if (i < rewardList.Count)
                {
                    ProductData reward = rewardList[i];
                    rewardItem.Root.SetActive(true);
                    rewardItem.RewardIcon.SetData(reward);
                    FontManager.CheckDefaultFont(rewardItem.CountText).text = reward.Count.ToString();
                }
                else
                {
                    rewardItem.Root.SetActive(false);
                }
            }
        }
        #endregion

        #region inner classes
        /// <summary>
        /// Cached references for one reward slot, built in Awake from each child of the reward
        /// group.
        /// </summary>
        public class RewardItem
        {
            public GameObject Root;
            public RewardIcon RewardIcon;
            public Text CountText;
        }
        #endregion
    }
}
