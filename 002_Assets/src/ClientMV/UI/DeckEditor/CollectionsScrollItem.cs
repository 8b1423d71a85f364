/*
 * Shows one card collection as an expandable scroll row. SetData fills the name, the owned/total
 * count, the completion gauge and the pooled card slots from a CollectionsScrollData, then lays
 * out the reward markers and restores the row's open state. UpdateReward turns the reward
 * milestones, the owned card count and the server's last claimed reward into Received, Current or
 * Locked markers, with at most one marked Current, and sets the new-mark status from that. A
 * toggle change tweens this rect and its parent rect between a collapsed and an expanded height,
 * stores the state back into the data and sends a ToggleCollectionsPopupItem message. The message
 * handler, UpdateToggle and toggle changes all read the data that SetData stores, so SetData must
 * run first; the slots it spawns go back to the pool on disable.
 */
using static ClientMV.Data.DB;
using DG.Tweening;
using Melvezo;
using ZenviRen;
using IxmeZa;
using SELRINOR.Network;
using Sirenix.OdinInspector;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

namespace ClientMV.UI.DeckEditor
{
    public class CollectionsScrollItem : ScrollItem
    {        
        public class ToggleCollectionsPopupItem : MessageBase
        {
        }

        public class UpdateScrollItem : MessageBase
        {
            public string Name;
        }

        [Injection]
        ServerDataModule serverData;

        /// <summary>
        /// Collapsed height of the row; the expanded height adds the description, the slot grid and
        /// MARGIN to it.
        /// </summary>
        [SerializeField] float minHeight = 80f;
        /// <summary>
        /// Slots per grid row, used only to count rows when sizing the expanded row.
        /// </summary>
        [SerializeField] int slotColumn = 5;
        [SerializeField] float slotHeight = 170f;
        [SerializeField] float openDuration = 0.2f;
        [SerializeField] float closeDuration = 0.2f;
        [SerializeField] Ease openEase = Ease.OutCubic;
        [SerializeField] Ease closeEase = Ease.InCubic;

        /// <summary>
        /// Total width shared by the shown reward gauges; UpdateReward divides it by the number of
        /// shown markers.
        /// </summary>
        readonly int TOTAL_GAUGE_WIDTH = 600;
        readonly int MARGIN = 200;

        [SceneObject("./CardAlbumListItem")]
        Toggle toggle;
        [SceneObject("./TeamText")]
        Text bookName;
        [SceneObject("./CardNumberText")]
        Text cardCountText;
        [SceneObject("./PercentText")]
        Text findPercentText;
        [SceneObject("./CardAlbumGaugeBar")]
        MVProgressBar progressBar;
        [SceneObject("./CardAlbumGaugeBar")]
        StatusSelector progressSelector;

        [SceneObject("./TeamInfoGroup")]
        LayoutGroup teamInfoGroup;
        [SceneObject("./TeamIntroductionText")]
        RectTransform descriptionRectTF;
        [SceneObject("./TeamIntroductionText")]
        Text descriptionText;

        [SceneObject("./CardAlbumListItem")]
        StatusSelector albumLiStatusSelector;

        [SceneObject("./CollectionGaugeGroup")]
        LayoutGroup gaugeGroup;

        [SceneObject("./Content")]
        Transform content;
        RectTransform rectTF;
        /// <summary>
        /// Parent rect, cached in SetData and resized in step with rectTF.
        /// </summary>
        RectTransform slotRectTF;

        CollectionsScrollData data;
        List<CollectionRewardItem> rewardList;
        List<CollectionsCardSlot> slotList;
        /// <summary>
        /// Set while the toggle is changed from code, so OnChangeToggle skips the click sound.
        /// </summary>
        bool muteSound;
        /*-------------------------------------------------------------------*/
        #region Unity Callbacks
        protected override void Awake()
        {
            base.Awake();
            rectTF = transform as RectTransform;
            // Reward markers are collected once here, and UpdateReward indexes them by milestone,
            // so their child order sets the display order.
            rewardList = new List<CollectionRewardItem>(gaugeGroup.GetComponentsInChildren<CollectionRewardItem>());
            FeatureMatrix.SetFeatureButtonState("Collection", gaugeGroup.gameObject);
            slotList = new List<CollectionsCardSlot>();
            toggle.onValueChanged.AddListener(OnChangeToggle);
        }

        protected override void OnDisable()
        {
            base.OnDisable();
            // Returns this row's slots to the shared pool; the fresh list keeps the returned slots
            // from being held here or despawned a second time.
            CollectionsCardSlotPool.Instance.Despawn(slotList);
            slotList = new List<CollectionsCardSlot>();
        }
        #endregion

        /*------------------------------------------------------------------*/
        #region Message Handler

        [Handler]
        void OnHandler(UpdateScrollItem msg)
        {
            // Every row can receive this message; only the row showing the named collection
            // rebuilds its reward markers.
            if (data.Name == msg.Name)
                UpdateReward();
        }
        #endregion

        /*------------------------------------------------------------------*/
        #region override ScrollItem

        public override void SetData(IScrollItemData scrollData)
        {
            data = scrollData as CollectionsScrollData;
            // The parent is read each time data is set, because ChangeToggle resizes it together
            // with this row.
            slotRectTF = transform.parent as RectTransform;
            rectTF.anchoredPosition = Vector2.zero;
            bookName.SetTextTranslator(data.DisplayNameKey);
            // Falls back to the raw collection name when the translation key yields no text.
            if (bookName.text.IsNullOrEmpty())
                bookName.text = data.Name;

            cardCountText.text = string.Format("{0}/{1}", data.HaveCardNameList.Count, data.CardDataList.Count);
            descriptionText.SetTextTranslator(data.TeamDescriptionKey);

            // Share of the collection owned, or 0 when the collection has no cards, which avoids
            // dividing by zero. For example, 3 of 12 gives 0.25 and shows 25%, while 2 of 3 shows
            // 66% because the cast truncates.
            var gaugeValue = data.CardDataList.Count <= 0 ? 0f : (float)data.HaveCardNameList.Count / data.CardDataList.Count;
            findPercentText.text = string.Format("{0}%", (int)(gaugeValue * 100f));
            progressBar.Value = gaugeValue;
            // IsFull only when every card is owned, so the value is exactly 1.
            progressSelector.SetStatus(progressBar.Value == 1 ? "IsFull" : "IsNotFull");

            // One pooled slot per card; slot i shows CardDataList[i].
            slotList = CollectionsCardSlotPool.Instance.Spawn(data.CardDataList.Count);
            for (int i = 0; i < slotList.Count; i++)
            {
                var slot = slotList[i];
                var cardName = data.CardDataList[i].name;
                var findCard = data.FindCardNameList.Contains(cardName); // 찾은 카드
                var haveCard = data.HaveCardNameList.Contains(cardName); // 소유한 카드

                slot.SetActive(true);
                // Reparenting into the grid and resetting position and scale puts the pooled slot
                // in a known state before layout.
                slot.transform.SetParent(content);
                slot.transform.localPosition = Vector3.zero;
                slot.transform.localScale = Vector3.one;

                // A card that is neither found nor owned gets null, so its slot shows no card
                // details; the owned flag is passed either way.
                if (findCard || haveCard)
                    slot.SetData(data.CardDataList[i], haveCard);
                else
                    slot.SetData(null, haveCard);
            }

            UpdateReward();

            // Assigning isOn can fire OnChangeToggle with its normal tween, which still sends the
            // popup message. muteSound keeps that change silent, and the near-instant ChangeToggle
            // call after it kills that tween and snaps the row to the stored state.
            muteSound = true;
            toggle.isOn = data.Toggle;
            ChangeToggle(data.Toggle, 0.001f);
            muteSound = false;
        }
        #endregion
        /*-------------------------------------------------------------------*/
        #region public members
        void UpdateReward()
        {
            // Reward markers are left unchanged when the Collection feature is not active.
            if (FeatureMatrix.Get("Collection") != FeatureMatrix.State.Activation)
                return;

            // Repeat markers come every period cards, plus a completion marker at max; with no
            // period, only the completion marker is shown. For example, max 30 and period 10 give
            // 30/10 = 3; that divides evenly, so it drops to 2 repeat markers (10 and 20), and the
            // completion marker at 30 goes into slot 2. Max 25 and period 10 give 2 repeat markers
            // and a completion marker at 25.
            var maxProgressCount = data.Rewards.max;
            var progressUnitCount = data.Rewards.period ?? data.Rewards.max;
            var progressUnits = maxProgressCount / progressUnitCount;
            // These clamps keep progressUnits a valid index into rewardList, because the
            // completion marker is written at that index.
            if (progressUnits > rewardList.Count)
                progressUnits = rewardList.Count - 1;
            if (maxProgressCount % progressUnitCount == 0)
                progressUnits--; // 획득방식 N - 1 | N
            if (progressUnits >= rewardList.Count)
                progressUnits = rewardList.Count - 1;

            // Hides every marker first, so markers beyond this collection's count stay hidden.
            foreach (var item in rewardList)
                item.SetActive(false);

            var serverRewardRow = serverData.User.ProgressRewardRow.ReadByKey(data.Name);
            var unlockRewardFlag = false;
            // Repeat milestone i is worth (i+1)*period cards, and its gauge counts the cards
            // beyond the earlier milestones, so progress can exceed 1. For example, with period 10
            // and 15 cards owned, i=0 gives 15/10 = 1.5 and i=1 gives 5/10 = 0.5.
            for (int i = 0; i < progressUnits; i++)
            {
                var rewardCount = (i + 1) * progressUnitCount;
                var progressCount = Mathf.Max(data.HaveCardNameList.Count - i * progressUnitCount, 0);
                var progress = (float)progressCount / (float)progressUnitCount;

                var state = CollectionRewardItem.RewardState.Locked;
                if (serverRewardRow != null)
                {
                    // The next claimable threshold is one period past the last claimed reward. For
                    // example, with lastReward 10 and period 10 the threshold is 20, so the 10
                    // marker is Received and the 20 marker becomes Current once 20 cards are
                    // owned.
                    var lastReward = serverRewardRow.lastReward + progressUnitCount;
                    if (rewardCount < lastReward)
                        state = CollectionRewardItem.RewardState.Received;
                    else if (rewardCount >= lastReward && progress >= 1f)
                    {
                        // Only the first milestone that has reached its count becomes Current;
                        // later ones that also reached it stay Locked.
                        if (unlockRewardFlag == false)
                        {
                            state = CollectionRewardItem.RewardState.Current;
                            unlockRewardFlag = true;
                        }
                    }
                }
                else if (i == 0 && progress >= 1f)
                {
                    // 서버 기록 없음
                    if (unlockRewardFlag == false)
                    {
                        // With nothing recorded as claimed, only milestone 0 can become Current.
                        state = CollectionRewardItem.RewardState.Current;
                        unlockRewardFlag = true;
                    }
                }

                rewardList[i].SetActive(true);
                // All repeat markers share the reward entry keyed by the collection name plus
                // _Repeat; the completion marker uses _Complete.
                var rewardData = RewardDataRepository.GetRewardData(data.Name + "_Repeat");

                rewardList[i].SetData(data.Name, rewardData, rewardCount, progress, state, data.RewardImage);
            }

            // 완주 보상
            {
                var rewardCount = data.Rewards.max;
                // The completion gauge counts only the cards past the last repeat milestone, over
                // the span that remains. For example, max 30, period 10 and 2 repeat markers with
                // 28 owned give 8/10 = 0.8; max 25 with 25 owned gives 5/5 = 1.
                var progressCount = Mathf.Max(data.HaveCardNameList.Count - progressUnits * progressUnitCount, 0);
                var progress = progressCount / ((float)data.Rewards.max - progressUnits * progressUnitCount);
                var state = CollectionRewardItem.RewardState.Locked;
                if (serverRewardRow != null)
                {
                    var receivedComplete = serverRewardRow.lastReward >= data.Rewards.max;
                    // Received when the last claim reached max and
                    // CardCollectionsModule.IsAcquirable returns false for this row; otherwise the
                    // marker becomes Current once the final span is filled and no earlier marker
                    // is Current.
                    if (receivedComplete && !CardCollectionsModule.IsAcquirable(serverRewardRow, data.Rewards))
                        state = CollectionRewardItem.RewardState.Received;
                    else if (rewardCount >= data.Rewards.max && progress >= 1f)
                    {
                        if (unlockRewardFlag == false)
                        {
                            state = CollectionRewardItem.RewardState.Current;
                            unlockRewardFlag = true;
                        }
                    }
                }
                else if (progressUnits == 0 && progress >= 1f)
                {
                    // No flag check is needed here: this branch requires progressUnits 0, so the
                    // milestone loop did not run and nothing is Current yet.
                    state = CollectionRewardItem.RewardState.Current;
                    unlockRewardFlag = true;
                }

                rewardList[progressUnits].SetActive(true);
                var rewardData = RewardDataRepository.GetRewardData(data.Name + "_Complete");

                rewardList[progressUnits].SetData(data.Name, rewardData, rewardCount, progress, state, data.RewardImage);

                // Each shown gauge gets an equal share of the total width plus 5. For example, 2
                // repeat markers plus the completion marker give 600/3 + 5 = 205.
                var gaugeMaxWidth = (float)TOTAL_GAUGE_WIDTH / (progressUnits + 1) + 5f;
                for (int i = 0; i < rewardList.Count; i++)
                    rewardList[i].SetGaugeMaxWidth(gaugeMaxWidth);

                // The row's new mark is on exactly when some marker ended up Current.
                var hasNew = unlockRewardFlag;
                var albumLiStatus = hasNew ? ReddotIndicator.ReddotIndicatorModule.NEW_MARK_ON : ReddotIndicator.ReddotIndicatorModule.NEW_MARK_OFF;
                albumLiStatusSelector.SetStatus(albumLiStatus);
            }
        }

        /// <summary>
        /// Syncs the toggle to data.Toggle without the click sound; if the value changes,
        /// OnChangeToggle still runs the normal tween and sends the popup message.
        /// </summary>
        public void UpdateToggle()
        {
            muteSound = true;
            toggle.isOn = data.Toggle;
            muteSound = false;
        }
        #endregion

        /*-------------------------------------------------------------------*/
        #region private & protected members
        void ChangeToggle(bool isOn, float duration)
        {
            // Stops any earlier open or close sequence registered for this row before the new one
            // starts; the new one is registered under the same key at the end.
            ActiveTweenPool.Instance.Kill(transform.GetHashCode());

            var sequence = DOTween.Sequence();
            // The team info layout is off while the heights animate and is turned back on when the
            // sequence completes.
            teamInfoGroup.enabled = false;
            // Storing the state in the data lets SetData restore it when the row is reused.
            data.Toggle = isOn;
            if (isOn)
            {
                float descriptionHeight = descriptionRectTF.rect.height;
                // Slot rows are rounded up. For example, 12 cards in 5 columns give 3 rows, and 3
                // * 170 = 510, so the height is 80 + description height + 510 + 200.
                float slotSectionHeight = Mathf.CeilToInt((float)data.CardDataList.Count / slotColumn) * slotHeight;
                float height = minHeight + descriptionHeight + slotSectionHeight + MARGIN;
                sequence.Join(DOTween.To(() => rectTF.sizeDelta, (v2) => rectTF.sizeDelta = v2, rectTF.sizeDelta.OverrideY(height), duration).SetEase(openEase));
                sequence.Join(DOTween.To(() => slotRectTF.sizeDelta, (v2) => slotRectTF.sizeDelta = v2, slotRectTF.sizeDelta.OverrideY(height), duration).SetEase(openEase));
                sequence.OnComplete(() =>
                {
                    // The final sizes are set again on completion, so both rects end exactly at
                    // the target height.
                    rectTF.sizeDelta = rectTF.sizeDelta.OverrideY(height);
                    slotRectTF.sizeDelta = slotRectTF.sizeDelta.OverrideY(height);
                    teamInfoGroup.enabled = true;
                });
            }
            else
            {
                sequence.Join(DOTween.To(() => rectTF.sizeDelta, (v2) => rectTF.sizeDelta = v2, rectTF.sizeDelta.OverrideY(minHeight), duration).SetEase(closeEase));
                sequence.Join(DOTween.To(() => slotRectTF.sizeDelta, (v2) => slotRectTF.sizeDelta = v2, slotRectTF.sizeDelta.OverrideY(minHeight), duration).SetEase(closeEase));
                sequence.OnComplete(() =>
                {
                    rectTF.sizeDelta = rectTF.sizeDelta.OverrideY(minHeight);
                    slotRectTF.sizeDelta = slotRectTF.sizeDelta.OverrideY(minHeight);
                    teamInfoGroup.enabled = true;
                });
            }

            ActiveTweenPool.Instance.Add(transform.GetHashCode(), sequence);
        }

        void OnChangeToggle(bool isOn)
        {
            ChangeToggle(isOn, isOn ? openDuration : closeDuration);

            // Sound is skipped for code-driven changes, but the popup message is sent either way.
            if (!muteSound)
                Sound.SoundModule.PlayUISound(Sound.UISound.Click, this.toggle.gameObject);

            new ToggleCollectionsPopupItem().Dispatch();
        }
        #endregion
    }
}
