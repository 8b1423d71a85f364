/*
 * Shows one collection as an expandable row in a scroll list. SetData fills the title, card count,
 * percent and reward gauges, adds one empty placeholder under content per card, and applies the
 * stored open state without animation or sound. While the row is open, UpdateItem finds the
 * card-grid rows near the viewport and fills or clears placeholders with pooled card or empty
 * slots through InitializeSlot or UpdateSlot, so only nearby cards hold pooled objects.
 * UpdateReward splits the reward maximum into repeat steps plus a final complete step. Toggling
 * resizes this row and its parent; OnDisable returns every slot and resets the row.
 */
using System.Linq;
using UnityEngine;
using UnityEngine.Events;
using Melvezo;
using ZenviRen;
using DG.Tweening;
using SELRINOR.Network;
using EvtaRel.Data;
using ClientMV.Protocol;
using UnityEngine.UI;
using ClientMV.ReddotIndicator;
using ClientMV.UI.MVLayoutGroup;
using ClientMV.UI.DeckEditor;
using ClientMV.UI.StateSelector;
using System.Collections.Generic;
using ClientMV.Sound;

namespace ClientMV.UI
{
    public class CollectionsScrollItem : ScrollItem
    {
        /// <summary>
        /// Dispatched on every toggle value change, including ones made from code in SetData and
        /// UpdateToggle.
        /// </summary>
        public class ToggleCollectionsPopupItem : MessageBase
        {
        }

        /// <summary>
        /// Every row handles this; only the row whose data Name matches rebuilds its reward gauges.
        /// </summary>
        public class UpdateScrollItem : MessageBase
        {
            public string Name;
        }

        [Injection]
        ServerDataModule serverData;

        [Melvezo.SceneObject("./CardAlbumListItem")]
        Toggle toggle;
        [Melvezo.SceneObject("./TeamText")]
        Text bookName;
        [Melvezo.SceneObject("./CardNumberText")]
        Text cardCountText;
        [Melvezo.SceneObject("./PercentText")]
        Text findPercentText;
        [Melvezo.SceneObject("./CardAlbumGaugeBar")]
        MVProgressBar progressBar;
        [Melvezo.SceneObject("./CardAlbumGaugeBar")]
        StatusSelector progressSelector;
        [Melvezo.SceneObject("./TeamInfoGroup")]
        LayoutGroup teamInfoGroup;
        [Melvezo.SceneObject("./TeamIntroductionText")]
        RectTransform descriptionRectTF;
        [Melvezo.SceneObject("./TeamIntroductionText")]
        Text descriptionText;
        [Melvezo.SceneObject("./CardAlbumListItem")]
        StatusSelector albumLiStatusSelector;
        [Melvezo.SceneObject("./CollectionGaugeGroup")]
        LayoutGroup gaugeGroup;
        [Melvezo.SceneObject("./Content")]
        Transform content;

        [Melvezo.SceneObject("./TeamGroup")]
        MVHorizontalLayoutGroup teamGroupLayoutGroup;

        [Melvezo.SceneObject("./Emblem")]
        StateSelector_V3 emblemSelector;

        /// <summary>
        /// rectTF is this row, slotRectTF its parent; ChangeToggle gives both the same height.
        /// </summary>
        RectTransform rectTF;
        RectTransform slotRectTF;
        CollectionsScrollData data;

        /// <summary>
        /// Filled once in Awake in child order; index i is repeat step i and the index after the
        /// last repeat step holds the complete reward, so the list size caps how many steps can
        /// show.
        /// </summary>
        List<CollectionRewardItem> rewardList;
        /// <summary>
        /// Pooled slot transforms now attached under content, kept so they can all be returned in
        /// one call.
        /// </summary>
        List<Transform> slotList;

        /// <summary>
        /// True while the toggle is set from code, so OnChangeToggle skips the click sound.
        /// </summary>
        bool muteSound;

        [SerializeField]
        float minHeight = 80;
        /// <summary>
        /// slotColumn and slotHeight only size the open row in ChangeToggle; the slot paging in
        /// UpdateItem, InitializeSlot and UpdateSlot uses its own literal 5 cards per row and 160
        /// per row.
        /// </summary>
        [SerializeField]
        int slotColumn = 5;
        [SerializeField]
        float slotHeight = 170;
        [SerializeField]
        float openDuration = 0.2f;
        [SerializeField]
        float closeDuration = 0.2f;
        [SerializeField]
        Ease openEase = Ease.OutCubic;
        [SerializeField]
        Ease closeEase = Ease.InCubic;

        /// <summary>
        /// False after SetData or OnDisable; the next UpdateItem then runs a full InitializeSlot
        /// and sets it true.
        /// </summary>
        bool initialize = true;

        /// <summary>
        /// TOTAL_GAUGE_WIDTH is shared among the visible reward gauges; MARGIN is added to the open
        /// height.
        /// </summary>
        readonly int TOTAL_GAUGE_WIDTH = 600;
        readonly int MARGIN = 200;

        protected override void Awake()
        {
            base.Awake();

            rectTF = transform as RectTransform;

            rewardList = new List<CollectionRewardItem>(gaugeGroup.GetComponentsInChildren<CollectionRewardItem>());
            slotList = new List<Transform>();

            toggle.onValueChanged.AddListener(OnChangeToggle);
        }

        protected override void OnDisable()
        {
            base.OnDisable();

            // Returns every pooled slot and drops the placeholders; clearing data makes UpdateItem
            // and the UpdateScrollItem handler do nothing until SetData runs again.
            if (slotList != null)
            {
                CollectionsCardSlotPool.Instance.Despawn(slotList);
                slotList.Clear();
            }

            content.ClearChildren();
            initialize = false;
            data = null;
        }
        
        [Handler]
        void OnHandler(UpdateScrollItem msg)
        {
            if(data != null && data.Name == msg.Name)
            {
                UpdateReward();
            }
        }

        public override void SetData(IScrollItemData scrollData)
        {
            data = scrollData as CollectionsScrollData;

            // The parent is resized together with this row in ChangeToggle.
            slotRectTF = transform.parent as RectTransform;

            rectTF.anchoredPosition = Vector2.zero;

            TextTranslatorEx.SetTextTranslator(bookName, data.DisplayNameKey);
            // If the translation key gives empty text, the raw collection name is shown instead.
            if (bookName.text.IsNullOrEmpty())
            {
                Localization.FontManager.CheckDefaultFont(bookName).text = data.Name;
            }

            Localization.FontManager.CheckDefaultFont(cardCountText).text = string.Format("{0}/{1}", data.HaveCardNameList.Count, data.CardDataList.Count);

            TextTranslatorEx.SetTextTranslator(descriptionText, data.TeamDescriptionKey);

            // An empty card list gives 0 instead of dividing by zero. With 2 of 3 cards owned this
            // is 0.666, and the int cast shows "66%".
            float findPercent = data.CardDataList.Count <= 0 ? 0 : (float)data.HaveCardNameList.Count / data.CardDataList.Count;
            Localization.FontManager.CheckDefaultFont(findPercentText).text = string.Format("{0}%", (int)(findPercent * 100));
            progressBar.Value = findPercent;
            // Only an exact 1 counts as full.
            progressSelector.Set(progressBar.Value != 1 ? "IsNotFull" : "IsFull");

            UpdateReward();
            // Child i of content stands for CardDataList[i]; AddSlot and RemoveSlot rely on this
            // index match, and the placeholders stay empty until a slot is attached.
            for (int i = 0; i < data.CardDataList.Count; i++)
            {
                var gampObj = new GameObject(i.ToString(), typeof(RectTransform));
                gampObj.transform.SetParent(content);
                gampObj.transform.localPosition = Vector3.zero;
                gampObj.transform.localScale = Vector3.one;
            }

            // The row's height is set directly because assigning isOn fires OnChangeToggle only
            // when the value changes. muteSound silences that callback's click, and resetting
            // initialize makes the next UpdateItem run a full slot pass.
            initialize = false;
            muteSound = true;
            toggle.isOn = data.Toggle;
            ChangeToggle(data.Toggle);
            muteSound = false;
            SetEmblem(data);
        }

        public override void UpdateItem(MVScrollRect mvScrllRect)
        {
            if (data == null) return;

            // A closed row keeps no slots, so there is nothing to page.
            if (toggle.isOn)
            {
                // Adds the local positions of content and its four nearest ancestors, shifted by
                // half the viewport height, to get content's scroll offset.
                var rect = (content as RectTransform).rect;
                rect.x = content.localPosition.x;
                rect.y = content.localPosition.y - mvScrllRect.viewport.rect.height * 0.5f;

                var tf = content;
                for (int i = 0; i < 4; i++)
                {
                    tf = tf.parent;
                    rect.x += tf.localPosition.x;
                    rect.y += tf.localPosition.y;
                }

                // Rows are 160 high with 5 cards each; startRow begins one row early, and endRow
                // is capped at childCount / 5. For example, with y 800, viewport 1200 and 23
                // cards, startRow is 4 and endRow is min(12.5, 4), so 4.
                int startRow = (int)Mathf.Max(0, rect.y / 160 - 1);
                int endRow = (int)Mathf.Min((rect.y + mvScrllRect.viewport.rect.height) / 160, content.childCount / 5);

                // More than 5 full rows (30 cards or more) are paged one band at a time by scroll
                // direction; smaller grids redo the full pass on each update.
                if (initialize)
                {
                    if(content.childCount / 5 > 5)
                    {
                        UpdateSlot(startRow, endRow, mvScrllRect.velocity.y > 0);
                    }
                    else
                    {
                        InitializeSlot(startRow, endRow);
                    }
                }
                else
                {
                    initialize = true;
                    InitializeSlot(startRow, endRow);
                }
            }
        }

        /// <summary>
        /// Three passes: it releases slots in the rows before startRow, fills rows startRow through
        /// endRow and skips filled placeholders, then releases every later slot. With startRow 2
        /// and endRow 4 it releases indices 0 to 9, fills 10 to 24 and releases 25 onward.
        /// </summary>
        void InitializeSlot(int startRow, int endRow)
        {
            for (int i = 0; i < startRow * 5; i++)
            {
                if (i >= content.childCount)
                {
                    break;
                }
                
                RemoveSlot(i);
            }
            for (int i = startRow * 5; i < (endRow + 1) * 5; i++)
            {
                // Stopping is enough because every later index is also out of range.
                if (i < 0 || i >= content.childCount)
                {
                    break;
                }

                // 이미 있으면 생성하지 않음
                if (content.GetChild(i).childCount > 0)
                {
                    continue;
                }

                AddSlot(i);
            }
            for (int i = (endRow + 1) * 5; i < content.childCount; i++)
            {
                if (i < 0)
                {
                    break;
                }
                
                RemoveSlot(i);
            }
        }

        /// <summary>
        /// Touches only bands at the edges. Scrolling up releases row startRow-2 and fills rows
        /// endRow-1 through endRow+2; otherwise it releases rows endRow+1 and endRow+2 and fills
        /// rows max(0, startRow-3) through startRow. With startRow 6 and endRow 10 going up, it
        /// releases 20 to 24 and fills 45 to 64.
        /// </summary>
        void UpdateSlot(int startRow, int endRow, bool up)
        {
            if (up)
            {
                for (int i = (startRow - 2) * 5; i < (startRow - 1) * 5; i++)
                {
                    // When startRow is below 2 the first index is negative, so this release loop
                    // stops at once.
                    if (i < 0 || i >= content.childCount)
                    {
                        break;
                    }
                    RemoveSlot(i);
                }
                for (int i = (endRow - 1) * 5; i < (endRow + 3) * 5; i++)
                {
                    if (i < 0 || i >= content.childCount)
                    {
                        break;
                    }
                    // 이미 있으면 생성하지 않음
                    if (content.GetChild(i).childCount > 0)
                    {
                        continue;
                    }
                    AddSlot(i);
                }
            }
            else
            {
                for (int i = (endRow + 1) * 5; i < (endRow + 3) * 5; i++)
                {
                    if (i < 0 || i >= content.childCount)
                    {
                        break;
                    }
                    RemoveSlot(i);
                }
                for (int i = Mathf.Max(0, (startRow - 3) * 5); i < (startRow + 1) * 5; i++)
                {
                    if (i < 0 || i >= content.childCount)
                    {
                        break;
                    }

                    // 이미 있으면 생성하지 않음
                    if (content.GetChild(i).childCount > 0)
                    {
                        continue;
                    }
                    AddSlot(i);
                }
            }
        }

        /// <summary>
        /// A found or owned card gets a pooled card slot, grayed when found but not owned; any
        /// other card gets a pooled empty slot. Either kind is recorded in slotList.
        /// </summary>
        void AddSlot(int index)
        {
            var cardName = data.CardDataList[index].name;
            var findHave = data.FindCardNameList.Contains(cardName);
            var have = data.HaveCardNameList.Contains(cardName);

            if (findHave || have)
            {
                var cardSlot = CollectionsCardSlotPool.Instance.SpawnCard();
                cardSlot.SetParent(content.GetChild(index));
                cardSlot.localPosition = Vector3.zero;
                var cardView = cardSlot.GetComponent<CardView>();
                cardView.Set(data.CardDataList[index]);
                cardView.IsGrayscale = !have;
                slotList.Add(cardSlot);
            }
            else
            {
                var emptySlot = CollectionsCardSlotPool.Instance.SpawnEmptySlot();
                emptySlot.transform.SetParent(content.GetChild(index));
                emptySlot.transform.localPosition = Vector3.zero;
                slotList.Add(emptySlot);
            }
        }

        /// <summary>
        /// Repeats AddSlot's found-or-owned test to pick the pool to return to, so both lists must
        /// not change between adding and removing a slot.
        /// </summary>
        void RemoveSlot(int index)
        {
            // An unfilled placeholder has nothing to release.
            if (content.GetChild(index).childCount > 0)
            {
                var slot = content.GetChild(index).GetChild(0);
                var cardName = data.CardDataList[index].name;
                var findHave = data.FindCardNameList.Contains(cardName);
                var have = data.HaveCardNameList.Contains(cardName);
                
                if (findHave || have)
                {
                    CollectionsCardSlotPool.Instance.DespawnCard(slot);
                }
                else
                {
                    CollectionsCardSlotPool.Instance.DespawnEmptySlot(slot);
                }
                
                slotList.Remove(slot);
            }
        }

        /// <summary>
        /// Turns the reward settings into gauge items. With max 30 and period 10 there are repeat
        /// steps at 10 and 20 and a complete step at 30. With max 25 there are repeat steps at 10
        /// and 20 and a complete step covering the last 5 cards. With no period, only the complete
        /// step shows.
        /// </summary>
        void UpdateReward()
        {
            // With no reward settings the gauges are hidden and the new mark is cleared.
            if (data.Rewards == null)
            {
                albumLiStatusSelector.Set(ReddotIndicatorModule.NEW_MARK_OFF);
                gaugeGroup.SetActive(false);
                return;
            }
            gaugeGroup.SetActive(true);

            var maxCount = data.Rewards.max;
            // A missing period makes the whole maximum one step.
            var gaugeCount = data.Rewards.period ?? data.Rewards.max;
            var rewardCount = maxCount / gaugeCount;
            var haveCount = data.HaveCardNameList.Count;

            // After these two adjustments, rewardCount is the index of the complete item and must
            // fit in rewardList. With 3 items, max 50 and period 10, 5 is capped to 2 and then
            // drops to 1, so the complete step covers 40 cards.
            if (rewardCount > rewardList.Count || (rewardCount == rewardList.Count && maxCount % gaugeCount != 0))
            {
                rewardCount = rewardList.Count - 1;
            }

            if (maxCount % gaugeCount == 0)
            {
                rewardCount--;
            }

            foreach (var reward in rewardList)
            {
                reward.SetActive(false);
            }

            // The server row's lastReward decides the Received and Current states; a null row is
            // handled separately below.
            var totalRewardData = serverData.User.ProgressRewardRow.ReadByKey(data.Name);

            // Each Current assignment needs hasNew false and sets it, so at most one item is
            // Current; it also drives the new mark.
            bool hasNew = false;
            for (int i = 0; i < rewardCount; i++)
            {
                // Step i ends at (i+1)*gaugeCount, and its fill can exceed 1. With gaugeCount 10
                // and 15 cards owned, step 0 is 1.5 and step 1 is 0.5.
                var currentMaxCount = (i + 1) * gaugeCount;
                var currentHaveCount = Mathf.Max(haveCount - i * gaugeCount, 0);
                var gaugeValue = (float)currentHaveCount / gaugeCount;
 
                
                var state = CollectionRewardItem.RewardState.Locked;
               
                if(totalRewardData != null)
                {
                    // With lastReward 10 and gaugeCount 10, nextReward is 20: the step ending at
                    // 10 is Received, and the step ending at 20 becomes Current if full.
                    var nextReward = totalRewardData.lastReward + gaugeCount;
                    if(currentMaxCount < nextReward)
                    {
                        state = CollectionRewardItem.RewardState.Received;
                    }
                    else if(currentMaxCount >= nextReward && gaugeValue >= 1 && !hasNew)
                    {
                        state = CollectionRewardItem.RewardState.Current;
                        hasNew = true;
                    }
                }
                else
                {
                    // With no server row, only the first repeat step can become Current.
                    if(i == 0 && gaugeValue >= 1 && !hasNew)
                    {
                        state = CollectionRewardItem.RewardState.Current;
                        hasNew = true;
                    }
                }

                rewardList[i].SetActive(true);
                // Every repeat step shows the same "_Repeat" reward entry.
                var repeatRewardData = Data.DB.RewardDataRepository.GetRewardData(data.Name + "_Repeat");
                rewardList[i].SetData(data.Name, repeatRewardData, currentMaxCount, gaugeValue, state, data.RewardImage);
            }

            {
                // The complete step counts the cards past the last repeat threshold over the
                // remaining span. With max 25, gaugeCount 10, rewardCount 2 and 23 cards owned,
                // this gives 3 / 5 = 0.6.
                var currentMaxCount = data.Rewards.max;
                var currentHaveCount = Mathf.Max(haveCount - rewardCount * gaugeCount, 0);
                var gaugeValue = currentHaveCount / ((float)data.Rewards.max - rewardCount * gaugeCount);

                var state = CollectionRewardItem.RewardState.Locked;

                var collectionModule = GameSystem.FindModule<CollectionModule>();

                if (totalRewardData != null)
                {
                    // Received needs lastReward at or past the maximum and IsAcquirable to return
                    // false; otherwise a full gauge with no earlier Current item makes it Current.
                    var hasComplete = totalRewardData.lastReward >= data.Rewards.max;

                    if (hasComplete && !collectionModule.IsAcquirable(totalRewardData, data.Rewards, haveCount))
                    {
                        state = CollectionRewardItem.RewardState.Received;
                    }
                    else if (currentMaxCount >= data.Rewards.max && gaugeValue >= 1 && !hasNew)
                    {
                        state = CollectionRewardItem.RewardState.Current;
                        hasNew = true;
                    }
                }
                else if (rewardCount == 0 && gaugeValue >= 1 && !hasNew)
                {
                    state = CollectionRewardItem.RewardState.Current;
                    hasNew = true;
                }

                rewardList[rewardCount].SetActive(true);
                var completeRewardData = Data.DB.RewardDataRepository.GetRewardData(data.Name + "_Complete");
                rewardList[rewardCount].SetData(data.Name, completeRewardData, currentMaxCount, gaugeValue, state, data.RewardImage);

                // The width is shared among the shown items plus 5; with rewardCount 2 it is 600 /
                // 3 + 5 = 205. All items get it, hidden ones included.
                var width = (float)TOTAL_GAUGE_WIDTH / (rewardCount + 1) + 5;
                for (int i = 0; i < rewardList.Count; i++)
                {
                    rewardList[i].SetGaugeMaxWidth(width);
                }

                var newHaveReward = hasNew ? ReddotIndicatorModule.NEW_MARK_ON : ReddotIndicatorModule.NEW_MARK_OFF;
                albumLiStatusSelector.Set(newHaveReward);
            }
        }

        //GameObject하위 토글 값 바꾸는 이유 : 자신의 GameObject를 끄면 Active의 내용이 작동안되어 하위 토글 끄기.
        public void UpdateToggle()
        {
            // A changed isOn still fires OnChangeToggle, so the row animates and the popup message
            // is dispatched; only the click sound is muted.
            muteSound = true;
            toggle.isOn = data.Toggle;
            muteSound = false;
        }

        void ChangeToggle(bool isOn, float? duration = null)
        {
            // Kills the tween running for this row so a new toggle replaces it. The layout group
            // stays off until the resize finishes, and data.Toggle keeps the state for reused
            // rows.
            ActiveTweenPool.Instance.Kill(transform.GetHashCode());
            teamInfoGroup.enabled = false;

            data.Toggle = isOn;
            if (isOn)
            {
                var descriptionHeight = descriptionRectTF.rect.height;
                // With 23 cards, 5 columns, height 170, description 100 and minHeight 80, the open
                // height is 80 + 100 + 850 + 200 = 1230, less the gauge height when gauges are
                // hidden.
                var pageCount = Mathf.CeilToInt((float)data.CardDataList.Count / slotColumn);
                var contentHeight = pageCount * slotHeight;
                var height = minHeight + descriptionHeight + contentHeight + MARGIN;
                if (!gaugeGroup.IsActive())
                {
                    height -= gaugeGroup.GetComponent<RectTransform>().rect.height;
                }

                // Both sizes are tweened together; OnComplete sets the exact height, turns the
                // layout back on and registers the sequence under the same key that the next call
                // kills.
                if (duration.HasValue)
                {
                    Sequence seq = DOTween.Sequence();
                    seq.Join(DOTween.To(() => rectTF.sizeDelta, v2 => rectTF.sizeDelta = v2, rectTF.sizeDelta.OverrideY(height), duration.Value).SetEase(openEase));
                    seq.Join(DOTween.To(() => slotRectTF.sizeDelta, v2 => slotRectTF.sizeDelta = v2, slotRectTF.sizeDelta.OverrideY(height), duration.Value).SetEase(openEase));
                    seq.OnComplete(() =>
                    {
                        rectTF.sizeDelta = rectTF.sizeDelta.OverrideY(height);
                        slotRectTF.sizeDelta = slotRectTF.sizeDelta.OverrideY(height);
                        teamInfoGroup.enabled = true;
                    });
                    ActiveTweenPool.Instance.Add(transform.GetHashCode(), seq);
                }
                else
                {
                    rectTF.sizeDelta = rectTF.sizeDelta.OverrideY(height);
                    slotRectTF.sizeDelta = slotRectTF.sizeDelta.OverrideY(height);
                    teamInfoGroup.enabled = true;
                }
            }
            else
            {
                if (duration.HasValue)
                {
                    Sequence seq = DOTween.Sequence();
                    seq.Join(DOTween.To(() => rectTF.sizeDelta, v2 => rectTF.sizeDelta = v2, rectTF.sizeDelta.OverrideY(minHeight), duration.Value).SetEase(closeEase));
                    seq.Join(DOTween.To(() => slotRectTF.sizeDelta, v2 => slotRectTF.sizeDelta = v2, slotRectTF.sizeDelta.OverrideY(minHeight), duration.Value).SetEase(closeEase));
                    seq.OnComplete(() =>
                    {
                        rectTF.sizeDelta = rectTF.sizeDelta.OverrideY(minHeight);
                        slotRectTF.sizeDelta = slotRectTF.sizeDelta.OverrideY(minHeight);
                        teamInfoGroup.enabled = true;
                    });
                    ActiveTweenPool.Instance.Add(transform.GetHashCode(), seq);
                }
                else
                {
                    rectTF.sizeDelta = rectTF.sizeDelta.OverrideY(minHeight);
                    slotRectTF.sizeDelta = slotRectTF.sizeDelta.OverrideY(minHeight);
                    teamInfoGroup.enabled = true;

                    // The immediate close also returns every pooled slot.
                    if (slotList != null)
                    {
                        CollectionsCardSlotPool.Instance.Despawn(slotList);
                        slotList.Clear();
                    }
                }
            }
        }

        void OnChangeToggle(bool isOn)
        {
            // Opening uses openDuration and closing uses closeDuration, so a value change from the
            // UI always animates.
            ChangeToggle(isOn, isOn ? openDuration : closeDuration);
            if (!muteSound)
            {
                SoundModule.PlayUISound(UISound.Click, toggle.gameObject);
            }

            new ToggleCollectionsPopupItem().Dispatch();
        }

        void SetEmblem(CollectionsScrollData data)
        {
            // The emblem name defaults to the collection name and becomes the synergy team name
            // when one is found.
            emblemSelector.SetActive(true);

            var emblemName = data.Name;

            //Data에 Synergy정보 파싱
            var synegryData = Data.DB.SynergyDataRepository.GetSynergyTeamByCollectionMinion(data.Name);
            if (synegryData != null)
            {
                emblemName = synegryData.Name;
            }

            // The selector stays visible only when Set reports a matching view for the name.
            var hasViewer = emblemSelector.Set(emblemName);
            emblemSelector.SetActive(hasViewer);
        }
    }
}
