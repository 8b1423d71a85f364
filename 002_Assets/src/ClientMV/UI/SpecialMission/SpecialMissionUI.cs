/*
 * Drives a horizontally paged chapter screen in which each scroll page is one chapter, and each
 * chapter holds one data entry per difficulty, indexed by the difficulty's integer value.
 * OnInitialize receives the chapter table, picks a starting page and difficulty, and wires the
 * scroll's index-changed event. Page changes call SetData, which refreshes the header texts and
 * arrow buttons and then calls OnChangeDifficulty, which broadcasts the difficulty to scroll items
 * and refreshes red dots. The fields chapterDataList and difficulty are shared state behind
 * currentChapterData, so chapterDataList must be set before most members run. Other handlers move
 * pages by stage number, locate stage objects and play an unlock presentation before a stage
 * popup.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections;
using System.Collections.Generic;
using System;
using System.Linq;
using Melvezo;
using ZenviRen;
using DG.Tweening;
using ClientMV.UI;
using ClientMV.UI.StateSelector;
using ClientMV.Data;
using ClientMV.Sound;
using ClientMV.Localization;
using ClientMV.ReddotIndicator;
using ClientMV.Presentation;

namespace ClientMV.UI.SpecialMission
{
    using static ClientMV.Data.DB;
    public class SpecialMissionUI : MVUIPartBehaviour
    {
        [Injection] private StoryHistoryModule storyModule;
        [SceneObject("./TitleGroup")] private StateSelector_V3 TitleGroupState;
        [SceneObject("./ChapterNumberText")] private Text chapterNumberText;
        [SceneObject("./ChapterTitleText")] private Text chapterTitleText;
        [SceneObject("./StageArrowButton_L")] private Button leftButton;
        [SceneObject("./StageArrowButton_R")] private Button rightButton;
        [SceneObject("./ScrollRect")] private MVScrollRect scrollRect;
        [SceneObject("./ScrollRect/Content")] private HorizontalLayoutGroup layoutGroup;
        [SceneObject("./ScrollRect/SlotSample")] private RectTransform slotSample;
        [SceneObject("./CollectionButton")] private Button collectionButton;
        [SceneObject("./CollectionButton")] private StatusSelector collectionStatus;
        [SceneObject("./CollectionButton/Text")] private Text collectionButtonText;
        [SceneObject("./DifficultyGroup")] private StatusSelector dfficultyGroup;
        [SceneObject("./DifficultyButton")] private Button dfficultyButton;
        [SceneObject("./DifficultyButton/Button/Text")] private Text dfficultyButtonText;
        [SceneObject("./AccomplishmentText")] private Text submissionText;
        [SceneObject("./BlackCover")] private Image blackCover;

        /// <summary>
        /// While true, the index-changed listener skips the page-turn sound; OnInitialize sets it
        /// around the initial SetData call.
        /// </summary>
        private bool isMuted = false;
        /// <summary>
        /// Stays false until the first OnInitialize finishes, so the index change fired by the
        /// initial scroll setup adds no back-history entry.
        /// </summary>
        private bool isInitedScrollRect = false;

        /// <summary>
        /// SetData looks up chapters by scroll index + 1, so ChapterDataListTable is read as keyed
        /// by 1-based chapter number, while Page is a 0-based scroll index.
        /// </summary>
        public class SpecialMissionUIInitialize : MessageBase
        {
            public Dictionary<int, List<SpecialMissionChapterData>> ChapterDataListTable { get; set; }
            public int Page { get; set; }
            public StageDifficulty Difficulty { get; set; }
        }

        public class SpecialMissionRewardPopupCall : MessageBase
        {
            public SpecialMissionChapterData ChapterData;
        }

		protected override void Awake()
		{
            base.Awake();

            // The left arrow moves without an unlock check; SetData disables it on chapter 1.
            leftButton.onClick.AddListener(() =>
            {
                scrollRect.MoveToPrevItem();
                SoundModule.PlayUISound(UISound.Click, leftButton.gameObject);
            });
            rightButton.onClick.AddListener(() =>
            {
                SoundModule.PlayUISound(UISound.Click, rightButton.gameObject);

                // Checks the next chapter at the current difficulty with the lock message shown;
                // if it is locked, the click sound plays but the page does not move.
                bool isUnlock = IsUnlockMode(currentChapterData.ChapterNumber + 1, true, difficulty);
                if (isUnlock == false)
                {
                    return;
                }

                scrollRect.MoveToNextItem();
            });

            collectionButton.onClick.AddListener(() =>
            {
                SpecialMissionRewardPopupCall msg = new SpecialMissionRewardPopupCall();
                msg.ChapterData = currentChapterData;
                msg.Dispatch();

                SoundModule.PlayUISound(UISound.Click, collectionButton.gameObject);
            });
            dfficultyButton.onClick.AddListener(() =>
            {
                StageDifficultyPopup.Show msg = new StageDifficultyPopup.Show();
                msg.Difficulty = difficulty;
                // Passes the highest difficulty unlocked for the current chapter, found by
                // GetUnlockMode.
                msg.UnlockMode = GetUnlockMode(currentChapterData.ChapterNumber);
                msg.Dispatch();

                SoundModule.PlayUISound(UISound.Click, dfficultyButton);
            });
        }

		private Dictionary<int, List<SpecialMissionChapterData>> chapterDataListTable;
        private List<SpecialMissionChapterData> chapterDataList;
        /// <summary>
        /// Null while chapterDataList is null; otherwise it is the current chapter's entry for the
        /// selected difficulty, e.g. the element at position (int)difficulty.
        /// </summary>
        private SpecialMissionChapterData currentChapterData => chapterDataList?[(int)difficulty];
        private StageDifficulty difficulty;

        protected override void Start()
        {
            base.Start();

            // Half of the viewport-minus-slot width pads each side, so the first and last slots
            // sit centred. For example, a 720 viewport and a 600 slot give padding 120, with 60 on
            // each side, and spacing 120 makes each page step 600 + 120 = 720, one viewport width.
            int paddingSize = (int)scrollRect.viewport.rect.width - (int)slotSample.rect.width;
            layoutGroup.padding.left = paddingSize / 2;
            layoutGroup.padding.right = paddingSize / 2;

            // Above a 720:1280 aspect (0.5625), the spacing also grows by Screen.width − 720; for
            // example, a width of 800 gives 120 + 80 = 200.
            if (Camera.main.aspect > 720f / 1280)
            {
                // 커스터마이징 된 화면 비율
                paddingSize += Screen.width - 720;
            }
            layoutGroup.spacing = paddingSize;
        }

        [Handler]
        private void OnInitialize(SpecialMissionUIInitialize msg)
        {
            chapterDataListTable = msg.ChapterDataListTable;

            // Page is 0-based and chapters are 1-based, hence Page + 1; a locked requested start
            // falls back to Normal difficulty and page 0 without showing a message.
            bool isUnlock = IsUnlockMode(msg.Page + 1, false, msg.Difficulty);
            if (isUnlock == false)
            {
                msg.Difficulty = StageDifficulty.Normal;
                msg.Page = 0;
            }

            difficulty = msg.Difficulty;

            isMuted = true;
            // Clears earlier listeners so repeated initialisation does not stack handlers.
            scrollRect.OnIndexChanged.RemoveAllListeners();
            scrollRect.OnIndexChanged.AddListener(index =>
            {
                // 사운드 재생
                if (isMuted == false && currentChapterData.ChapterNumber != index + 1)
                {
                    // currentChapterData still holds the previous chapter here, so the sound plays
                    // only on a real change. For example, leaving chapter 3 for index 3 (chapter
                    // 4) plays it. While muted, the && short-circuits and the previous data is not
                    // read.
                    SoundModule.PlaySoundGroup("UI_Page_TurnOver");
                }

                // 해금 되었는지 확인
                bool isUnlock = IsUnlockMode(index + 1, true, difficulty);
                int scrollItemIndex = -1;
                if (isUnlock == false)
                {
                    // A locked target snaps straight back (duration 0) to the current chapter's
                    // index, ChapterNumber − 1, and that index is what the history entry restores.
                    scrollItemIndex = currentChapterData.ChapterNumber - 1;
                    scrollRect.MoveToItem(scrollItemIndex, 0);
                }
                else
                {
                    // 데이터 갱신
                    SetData(chapterDataListTable[index + 1]);
                    // Records the new index for the history entry after SetData switches the
                    // chapter list.
                    scrollItemIndex = index;
                }

                // 최초 한번은 히스토리 추가 하지 않는다
                if (isInitedScrollRect == true)
                {
                    // 뒤로가기 설정
                    MVStateModule.AddHistory history = new MVStateModule.AddHistory();
                    history.Name = "Scroll";
                    // Going back dispatches MoveToItem, which Handler(MoveToItem) turns into a
                    // scroll to the recorded index.
                    history.Action = () =>
                    {
                        var msg = new MoveToItem();
                        msg.Index = scrollItemIndex;
                        msg.Dispatch();
                    };
                    history.Dispatch();
                }
            });
            // Builds one ChapterScrollData per table entry in dictionary enumeration order and
            // opens on msg.Page.
            scrollRect.SetData<IScrollItemData>(
                chapterDataListTable.Select(
                    index => new ChapterScrollData { ChapterDataList = index.Value }).ToList<IScrollItemData>(),
                    msg.Page);

            // Reset only after SetData, so only later index changes play the sound and add
            // history.
            isMuted = false;
            isInitedScrollRect = true;
        }

        public class MoveToItem : MessageBase
        {
            public int Index;
        }

        [Handler]
        private void Handler(MoveToItem msg)
        {
            // Uses the scroll rect's default move duration, whereas the lock snap-back and stage
            // jumps pass 0.
            scrollRect.MoveToItem(msg.Index);
        }

        [Handler]
        private void Handler(SceneTransition.CompletedTransition msg)
        {
            // The cover keeps blocking raycasts until the 0.5 second fade to transparent
            // completes.
            var fadeTween = blackCover.DOFade(0, 0.5f);
            fadeTween.OnComplete(() =>
            {
                blackCover.raycastTarget = false;
            });
        }

        [Handler]
        IEnumerator OnShowAddIcon(SpecialMissionMessage.ShowSpecialMissionAddIcon msg)
        {
            // Coroutine: jumps instantly to the stage's page, waits for it to display, then finds
            // the stage object. It plays the unlock presentation or opens the stage popup only
            // when the object is found and msg.IsOpenPopup is true.
            int nextStageID = msg.StageID;

            // 방금전 잠김 표시를 풀어준 stage가 몇페이지에 있는지 찾는다
            SpecialMissionData stageData = SpecialMissionDataManager.GetMissionDataByID(nextStageID);
            int chapterNumber = SpecialMissionDataManager.GetChapterNumberByID(stageData.ID);
            int pageIndex = chapterNumber - 1;  // Scroll Index는 0부터 시작 해서 ChapterNumber에서 -1

            // 해당 페이지로 이동
            scrollRect.MoveToItem(pageIndex, 0);

            // Waiting one frame and then for display lets the page's stage items exist before
            // FindStageObjectQuery searches them.
            yield return null;
            yield return WaitFor.OnDisplaying();

            // Presentation 제어를 위해 해당 페이지의 ScrollItem을 찾는다.
            SpecialMissionMessage.FindStageObjectQuery findStageObjectQuery = new SpecialMissionMessage.FindStageObjectQuery();
            findStageObjectQuery.StageNumber = stageData.Number;
            if (findStageObjectQuery.Query() == true && msg.IsOpenPopup == true)
            {
                bool isNext = false;
                // Assigns the field directly, without OnChangeDifficulty, so headers and the
                // difficulty button are not refreshed here.
                difficulty = SpecialMissionDataManager.GetStageDifficultyByID(nextStageID);
                StoryHistoryModule.GetMaxFinishedQuery query = new StoryHistoryModule.GetMaxFinishedQuery(EvtaRel.Duel.DuelType.SpecialMission, difficulty);
                if (query.Query() == true)
                {
                    // A stage counts as next only when its ID is exactly one past the last
                    // finished ID at that difficulty, e.g. LastID 1004 and stage 1005; if the
                    // query fails, isNext stays false.
                    isNext = (nextStageID == query.LastID + 1);
                }

                // 연출이 나와야 한다.
                // 이미 보여 준 상태면 나오면 안된다 (TKET-1140)
                // Prefs에 저장되어 있는 번호와 다른 번호이면 연출 (TKET-3557)
                string keyPrefs = "SP_UnLock_Presentation";
                var playerPerfs = GameSystem.FindModule<PlayerPrefsModule>();
                // The prefs key holds the last stage whose unlock presentation ran, so a match
                // means it was already shown.
                var isShow = playerPerfs.GetInt(keyPrefs) == nextStageID;
               
                if (isNext == true && isShow == false)
                {
                    // State에서 Presentation을 해야 개별 버튼에 적절한 연출을 할 수 있다.
                    playerPerfs.SaveIntIfChanged(keyPrefs, nextStageID);
                    GameObject stageObject = findStageObjectQuery.FoundGameObject;
                    StageInfoItemPresentation itemPresentation = stageObject.GetComponent<StageInfoItemPresentation>();
                    itemPresentation.Init_NotCleared();

                    yield return WaitFor.OnDisplaying();

                    Button stageButton = stageObject.FindDownward<Button>();
                    // The stage button stays disabled during the presentation and is re-enabled in
                    // the completion callback after the popup is dispatched; yield break skips the
                    // delayed popup path below.
                    stageButton.enabled = false;
                    itemPresentation.Play_Presentation(difficulty, () =>
                    {
                        SpecialMissionMessage.ShowSpecialMissionPopUp showSpacialMissionPopUp = new SpecialMissionMessage.ShowSpecialMissionPopUp();
                        showSpacialMissionPopUp.StageID = nextStageID;
                        showSpacialMissionPopUp.Dispatch();

                        stageButton.enabled = true;
                    });
                    yield break;
                }

                // When no presentation runs, the popup opens after display plus a one second wait.
                yield return WaitFor.OnDisplaying();
                yield return WaitFor.Seconds(1.0f);

                SpecialMissionMessage.ShowSpecialMissionPopUp showSpecialMissionPopUp = new SpecialMissionMessage.ShowSpecialMissionPopUp();
                showSpecialMissionPopUp.StageID = nextStageID;
                showSpecialMissionPopUp.Dispatch();
            }
        }

        [Handler]
        private void OnHandle(SpecialMissionMessage.ChangePage msg)
        {
            // Ten stages per page: stages 1–10 map to page 0 and 11–20 to page 1. For example, 20
            // % 10 == 0 gives 20 / 10 − 1 = 1, and 21 gives 2 − 0 = 2.
            int isZeroIndex = msg.StageNumber % 10 != 0 ? 0 : 1; // 10으로 나어 떨어지는 경우 -1
            int pageIndex = msg.StageNumber / 10 - isZeroIndex;

            // IsImmediate moves in 0 seconds; otherwise the move takes 0.5 seconds.
            scrollRect.MoveToItem(pageIndex, msg.IsImmediate ? 0.0f : 0.5f);
        }

        [Handler]
        private bool OnFindStageObject(SpecialMissionMessage.FindStageObjectQuery query)
        {
            int isZeroIndex = query.StageNumber % 10 != 0 ? 0 : 1; // 10으로 나어 떨어지는 경우 -1
            int pageIndex = query.StageNumber / 10 - isZeroIndex;

            // 페이지 찾고
            Transform chapterGroupTr = scrollRect.transform.FindChildByName(pageIndex.ToString());

            // 오브젝트 찾고
            List<StageInfoItem> stageInfos = new List<StageInfoItem>(chapterGroupTr.GetComponentsInChildren<StageInfoItem>());
            // Returning false when no item matches lets callers such as OnShowAddIcon skip the
            // presentation.
            StageInfoItem target = stageInfos.Find(item => item.StageNumber == query.StageNumber);

            // 유효 체크 // GameObject가 null이 아닌지 확인 해야 한다;; HOTFIX에 끼어(TKET-973)
            if (target == null)
            {
                return false;
            }

            query.FoundGameObject = target.gameObject;
            return true;
        }

        [Handler]
        private void OnHandler(ChapterScrollItem.SetDataComplete msg)
        {
            // A scroll item that finished loading hands its chapter list back, so the header
            // follows that list.
            SetData(msg.ChapterDataList);
        }

        [Handler]
        private void OnHandle(SpecialMissionRewardPopup.Hide msg)
        {
            // Closing the reward popup may have claimed rewards, so the red dots are recomputed.
            UpdateReddot();
        }

        private void SetData(List<SpecialMissionChapterData> chapterDataList)
        {
            // Must be assigned first because every currentChapterData read below depends on it.
            this.chapterDataList = chapterDataList;

            chapterNumberText.SetTextTranslator("Text/SpecialMission/ChapterTitle", currentChapterData.ChapterNumber);
            chapterTitleText.SetTextTranslator(currentChapterData.NameKey);
            SetSubmissionCountText(submissionText, chapterDataList[(int)difficulty].Missions);

            leftButton.interactable = currentChapterData.ChapterNumber > 1;
            // Assumes chapters are numbered 1..Count; the right arrow is disabled on the last
            // chapter.
            rightButton.interactable = currentChapterData.ChapterNumber < chapterDataListTable.Count;

            collectionButtonText.SetTextTranslator("Text/Button/SpecialMissionReward", currentChapterData.ChapterNumber);

            // OnChangeDifficulty repeats the header text updates and also runs UpdateReddot, so
            // red dots are refreshed twice per SetData.
            OnChangeDifficulty(difficulty);
            UpdateReddot();
        }

        private void UpdateReddot()
        {
            // The collection queries receive the chapter's Index value, not ChapterNumber.
            int chapterNumber = currentChapterData.Index;

            var collection = GameSystem.FindModule<CollectionModule>();

            var hasNotUnlockedCardReward = collection.HasNotReceivedCardReward(chapterNumber);
            var hasNotUnlockedStarReward = collection.HasNotReceivedStarReward(chapterNumber);

            // The collection red dot is on if either the card or the star reward is unclaimed.
            if (hasNotUnlockedCardReward || hasNotUnlockedStarReward)
            {
                collectionStatus.Set(ReddotIndicatorModule.NEW_MARK_ON);
            }
            else
            {
                collectionStatus.Set(ReddotIndicatorModule.NEW_MARK_OFF);
            }

            // The difficulty button's red dot reflects unclaimed special-mission rewards for the
            // selected difficulty.
            bool hasNotGetSpecialMissionReward = collection.HasNotReceivedSpecialMissionReward(difficulty);

            var statusSelector = dfficultyButton.GetComponent<StatusSelector>();
            statusSelector.Set(hasNotGetSpecialMissionReward == false ? ReddotIndicatorModule.NEW_MARK_OFF : ReddotIndicatorModule.NEW_MARK_ON);
        }

        private void SetSubmissionCountText(Text text, List<SpecialMissionData> missions)
        {
            int finishedSubmissions = 0;
            int totalSubmissions = 0;
            foreach (SpecialMissionData mission in missions)
            {
                finishedSubmissions += storyModule.GetSubQuestClearCount(mission.ID);
                // Each mission counts three sub-quests; for example, five missions with clear
                // counts 3, 2, 0, 1 and 3 show "9 / 15".
                totalSubmissions += 3;
            }

            FontManager.CheckDefaultFont(text).text = $"{finishedSubmissions} / {totalSubmissions}";
        }

        [Handler]
        private void OnLanguageChanged(ChangeLanguageMessage msg)
        {
            // Re-running SetData with the same list re-applies every translated text in the new
            // language.
            SetData(chapterDataList);
        }

        [Handler]
        private void OnHandle(SpecialMissionMessage.ChangeDifficulty msg)
        {
            // Ignores the request, after showing the lock message, when the current chapter is
            // locked at the requested difficulty.
            bool isUnlock = IsUnlockMode(currentChapterData.ChapterNumber, true, msg.Difficulty);
            if (isUnlock == false)
            {
                return;
            }

            OnChangeDifficulty(msg.Difficulty);
        }

        private void OnChangeDifficulty(StageDifficulty difficulty)
        {
            this.difficulty = difficulty;
            dfficultyButtonText.SetTextTranslator($"Text/SpecialMissionUI/Button/Difficulty/{difficulty}");

            this.chapterNumberText.SetTextTranslator("Text/SpecialMission/ChapterTitle", currentChapterData.ChapterNumber);
            this.chapterTitleText.SetTextTranslator(currentChapterData.NameKey);
            SetSubmissionCountText(submissionText, chapterDataList[(int)difficulty].Missions);

            // The difficulty selector and title colour follow the chosen difficulty only once the
            // hard-button key for this chapter is unlocked; otherwise they show NormalStarOnly and
            // Normal whatever the difficulty.
            bool isOpenHardButton = IsUnlockModeButton(currentChapterData.ChapterNumber, false, difficulty);
            if (isOpenHardButton == true)
            {
                switch (difficulty)
                {
                    case StageDifficulty.Normal:
                        dfficultyGroup.Set("SelectedNormal");
                        this.TitleGroupState.Set("Normal");
                        break;
                    case StageDifficulty.Hard:
                        dfficultyGroup.Set("SelectedHard");
                        this.TitleGroupState.Set("Hard");
                        break;
                    case StageDifficulty.VeryHard:
                        dfficultyGroup.Set("SelectedVeryHard");
                        this.TitleGroupState.Set("VeryHard");
                        break;
                }
            }
            else
            {
                dfficultyGroup.Set("NormalStarOnly");
                this.TitleGroupState.Set("Normal");
            }

            // Scroll items receive the difficulty so their stage displays switch too.
            var changeDifficulty = new ChapterScrollItem.ChangeDifficulty();
            changeDifficulty.StageDifficulty = difficulty;
            changeDifficulty.Dispatch();

            UpdateReddot();
        }

        private StageDifficulty GetUnlockMode(int chapterNumber)
        {
            // Checks from the hardest difficulty down, without messages, so the highest unlocked
            // one wins; Normal is the fallback.
            if (IsUnlockMode(chapterNumber, false, StageDifficulty.VeryHard))
            {
                return StageDifficulty.VeryHard;
            }

            if (IsUnlockMode(chapterNumber, false, StageDifficulty.Hard))
            {
                return StageDifficulty.Hard;
            }

            return StageDifficulty.Normal;
        }

        private bool IsUnlockMode(int chapterNumber, bool isShowMsg, StageDifficulty _difficulty)
        {
            // Any other enum value keeps the Normal key format.
            string format = "SpecialMission{0}";

            switch (_difficulty)
            {
                case StageDifficulty.Normal:
                    format = "SpecialMission{0}";
                    break;
                case StageDifficulty.Hard:
                    format = "SpecialMissionHard{0}";
                    break;
                case StageDifficulty.VeryHard:
                    format = "SpecialMissionVeryHard{0}";
                    break;
            }

            return IsUnlockChapterContents(format, chapterNumber, isShowMsg);
        }

        private bool IsUnlockModeButton(int chapterNumber, bool isShowMsg, StageDifficulty _difficulty)
        {
            // The key depends only on the chapter number; the other two parameters do not change
            // it.
            return IsUnlockChapterContents("SpecialMissionHardButton{0}", chapterNumber, isShowMsg);
        }

        private bool IsUnlockChapterContents(string keyFormat, int chapterNumber, bool isShowMsg)
        {
            // Chapter 1 or lower uses the bare key. For example, Hard chapter 1 gives
            // "SpecialMissionHard", and chapter 3 gives "SpecialMissionHard3".
            string openCondition = string.Format(
                keyFormat,
                chapterNumber <= 1 ? string.Empty : chapterNumber.ToString());

            var isAvailableQuery = new UnlockMessage.IsAvailableProgressQuery(openCondition, isShowMsg);
            bool isOpen = false;
            // An unanswered query counts as unlocked; an answered one uses IsAvailable.
            if (isAvailableQuery.Query() == true)
            {
                if (isAvailableQuery.IsAvailable)
                {
                    isOpen = true;
                }
            }
            else
            {
                // 개발 중 이라면, 잠김 모드를 풀고 있지 않으므로 개발이 편하도록 열림으로 표시
                isOpen = true;
            }

            return isOpen;
        }
    }
}
