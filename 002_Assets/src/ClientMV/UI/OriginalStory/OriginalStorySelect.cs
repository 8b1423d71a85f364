/*
 * Episode page: a horizontal MVScrollRect of comics with a title, difficulty label, progress bar
 * and navigation buttons. InitStoryList fills the scroll, and each index change loads the matching
 * comic into the page and gates the contents and difficulty buttons on its availability. Prev and
 * next move the scroll directly. The other buttons dispatch GoMarvel, OpenStageSelect or
 * ShowDifficultySelectPopup with the current comic or difficulty state. A DifficultySelect message
 * from the popup updates the stored difficulty and its label.
 */
using System;
using System.Collections.Generic;
using ClientMV.Data;
using ClientMV.Sound;
using Melvezo;
using IxmeZa;
using UnityEngine;
using UnityEngine.UI;

namespace ClientMV.UI.OriginalStory
{
    public class OriginalStorySelect : MVUIPartBehaviour {
        //#region Scene Objects
        [SceneObject("./GotoMarvelSiteButton")]
        Button btnMarvleSite;
        [SceneObject("./GotoContentsButton")]
        Button btnContents;
        [SceneObject("./MovePrevButton")]
        Button btnMovePrev;
        [SceneObject("./MoveNextButton")]
        Button btnMoveNext;
        [SceneObject("./DifficultyDropdown")]
        Button btnDifficulty;
        [SceneObject("./DifficultyDropdown/Button/Text")]
        Text textDifficulty;
        [SceneObject("./StoryTitleText")]
        Text textStoryTitle;
        [SceneObject("./StorySubTitleText")]
		Text textStorySubTitle;
        [SceneObject("./OriginalStoryList")]
        MVScrollRect scrollRect;
        [SceneObject("./OriginalStoryItem")]
        RectTransform itemSample;
        
        /// <summary>
        /// The same ProgressBar object is bound twice: as a Transform to find the progress items
        /// and as a layout group to rebuild it.
        /// </summary>
        [SceneObject("./ProgressBar")]
        Transform progressRoot;

        [SceneObject("./ProgressBar")]
        HorizontalLayoutGroup progressLayout;
        //#endregion Scene Objects
        
        //#region Local Values
        private OriginalStoryComicsData data;
        /// <summary>
        /// Reset to Normal each time the comic changes and sent to the popup so it can mark the
        /// selected button.
        /// </summary>
        private Difficulty currentDiff;
        /// <summary>
        /// Taken from the comic data; it decides which popup buttons become clickable.
        /// </summary>
        private Difficulty openedDiff;
        /// <summary>
        /// Filled once in Awake. Its length caps how many stages the bar can show.
        /// </summary>
        private List<OriginalStoryProgressItem> progressItemList;
        //#endregion Local Values




        //#region MonoBehaviour
        protected override void Awake() {
            base.Awake();

            /// 마블 사이트에 들어가기 위한 버튼 등록
            btnMarvleSite.onClick.AddListener(
                () => {
                    var goMsg = new OriginalStoryMessage.GoMarvel();
                    goMsg.ComicsData = this.data;
                    goMsg.Dispatch();
                    SoundModule.PlayUISound(UISound.Click, this.btnMarvleSite.gameObject);
                }
            );

            /// 에피소드 목록으로 다시 돌아가기 위한 버튼 등록
            btnContents.onClick.AddListener(
                () => {
                    var openMsg = new OriginalStoryMessage.OpenStageSelect();
                    // episodeNumber is left at its default of -1; only ComicsData is set.
                    openMsg.ComicsData = this.data;
                    openMsg.Dispatch();
                    SoundModule.PlayUISound(UISound.Click, this.btnContents.gameObject);
                }
            );

            /// 이전 항목으로 넘어가기 위한 버튼 등록
            btnMovePrev.onClick.AddListener(
                () => {
                    scrollRect.MoveToPrevItem();
                    SoundModule.PlayUISound(UISound.Click, btnMovePrev.gameObject);
                }
            );

            /// 다음 항목으로 넘어가기 위한 버튼 등록
            btnMoveNext.onClick.AddListener(
                () => {
                    scrollRect.MoveToNextItem();
                    SoundModule.PlayUISound(UISound.Click, btnMoveNext.gameObject);
                }
            );

            // 난이도 변경 선택을 위한 버튼 등록
            btnDifficulty.onClick.AddListener(
                () => {
                    var shoeDiffPopupMsg = new OriginalStoryMessage.ShowDifficultySelectPopup();
                    shoeDiffPopupMsg.CurrentDiff = currentDiff;
                    shoeDiffPopupMsg.OpenedDiff = openedDiff;
                    shoeDiffPopupMsg.Dispatch();
                    SoundModule.PlayUISound(UISound.Click, btnDifficulty.gameObject);
                }
            );

            // GetComponentsInChildren skips inactive objects by default, so only progress items
            // active at Awake are collected.
            this.progressItemList   = new List<OriginalStoryProgressItem>(this.progressRoot.GetComponentsInChildren<OriginalStoryProgressItem>());
        }
        //#endregion MonoBehaviour
        
        //#region Message Handler
        /// 코믹스 정보를 최초에 한번만 받아서 뿌리기 위해 사용한다.
		[Melvezo.Handler]
		void OnInitStoryList(OriginalStoryMessage.InitStoryList msg) {
            // Clears the earlier listeners so a repeated InitStoryList does not add a second
            // handler on top of the first.
            scrollRect.OnIndexChanged.RemoveAllListeners();
            scrollRect.OnIndexChanged.AddListener(
                (int index) => {
                    // Scroll index 0 maps to key 1, so the table keys must run 1, 2, 3… in the
                    // same order as the scroll items; a missing key makes the Dictionary indexer
                    // throw.
                    SetData(msg.ComicsDataTable[index + 1]);
                    // Uses this.data, which SetData has just replaced with the newly centred
                    // comic.
                    this.btnContents.interactable = data.IsAvailable;
                    this.btnDifficulty.interactable = data.IsAvailable;
                }
            );
            
            var scrollItemList = new List<IScrollItemData>();
            // The scroll order follows the dictionary's enumeration order, which the index+1
            // lookup above relies on matching the key order.
            foreach(var pair in msg.ComicsDataTable) {
                scrollItemList.Add(pair.Value);
            }

            // The padding must be set before Init and SetData so the first and last items can
            // reach the centre.
            this.InitScrollContentLayout();

            scrollRect.Init();
            scrollRect.SetData(scrollItemList);
		}

        /// 이 페이지 내부에서 난이도 변경점을 처리하기 위해 만듬...
        [Melvezo.Handler]
        void OnChangeDifficulty(OriginalStoryMessage.DifficultySelect msg) {
            this.SetCurrentDifficulty(msg.Difficulty);
        }
        //#endregion Message Handler


            
        //#region Private Method
        private void SetData(OriginalStoryComicsData data) {
            this.data               = data;
            this.textStoryTitle.text    = data.Title;
            textStorySubTitle.text  = data.Title;
            this.openedDiff         = data.OpenedDiff;
            // Switching comics always drops back to Normal, even if another difficulty was picked
            // for the previous comic.
            this.SetCurrentDifficulty(Difficulty.Normal);

            // Items past the comic's stage count are hidden; each shown item gets the same
            // ProgressedStage and stage count, and its own stage.
            for(int i = 0; i < progressItemList.Count; i++) {
                if (i < data.Stages.Count) {
                    progressItemList[i].SetActive(true);
                        this.progressItemList[i].SetData(data.Stages[i], data.ProgressedStage, data.Stages.Count);
                }
                else {
                    progressItemList[i].SetActive(false);
                }
            }

            // Rebuilds the horizontal layout after items were switched on or off.
            this.progressLayout.SetLayoutHorizontal();
        }

        void SetCurrentDifficulty(Difficulty difficulty) {
            this.currentDiff        = difficulty;
            this.textDifficulty.text = string.Format("Difficulty: {0}", difficulty.ToString());
        }

        void InitScrollContentLayout() {
            LayoutGroup contentView = this.scrollRect.content.GetComponent<LayoutGroup>();
            int scrollRectTransform = (int)(this.scrollRect.transform as RectTransform).rect.width;
            // Pads both sides by half the leftover width, using integer division; for example, a
            // 1080-wide view and a 400-wide item give 340 on each side, so the end items can sit
            // centred.
            int scrollMarginSize    = (scrollRectTransform - (int)itemSample.rect.width) / 2;
            contentView.padding.left  = scrollMarginSize;
            contentView.padding.right = scrollMarginSize;
        }
        //#endregion Priavte Method
    }
}
