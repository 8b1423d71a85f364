/*
 * Stage page for one comic. Awake wires the start button, creates two reward card views and moves
 * the gold item under the reward list, then hides the page. InitStageList shows the page and fills
 * the stage scroll. It rebinds index changes to SetData and the unlock check, and pushes a history
 * entry whose back action hides the page again. SetData writes the title and comment and shows
 * only the rewards the stage's repeat-win reward defines. The start button sends StartStage with
 * the stage that SetData last received.
 */
using ClientMV.Data;
using ClientMV.Sound;
using Melvezo;
using UnityEngine;
using UnityEngine.UI;

namespace ClientMV.UI.OriginalStory {
    using static ClientMV.Data.DB;
    class OriginalStoryStageSelect : MVUIPartBehaviour {
        //#region Scene Objects
        [SceneObject("./EpisodeTitle")]
        Text titleText;
        [SceneObject("./ContentsGroup/TitleGroup/EpisodeText")]
        Text commentText;
        [SceneObject("./Rewards/RewardList")]
        GameObject rewardListGroup;
        [SceneObject("./Rewards/Gold")]
        GameObject rewardGoldItem;
        [SceneObject("./Rewards/Gold/Text")]
        Text rewardGold;
        [SceneObject("./StartButton")]
        Button confirmButton;
        [SceneObject("./StageList")]
        MVScrollRect scrollRect;
        [SceneObject("./OriginalComicsItem_View")]
        RectTransform itemSample;
        //#endregion Scene Objects

        //#region Local Values
        private CardView rewardCard1;
        private CardView rewardCard2;
        /// <summary>
        /// Null until the first index change calls SetData; the start button dispatches whatever
        /// value it holds.
        /// </summary>
        private OriginalStoryStageData stageData;
        //#endregion Local Values
        


        //#region MonoBehaviour
        protected override void Awake() {
            base.Awake();

            // 최종 선택을 확인하는 버튼
            this.confirmButton.onClick.AddListener(
                () => {
                    var startStageMsg = new OriginalStoryMessage.StartStage();
                    startStageMsg.StageData = this.stageData;
                    startStageMsg.Dispatch();
                    SoundModule.PlayUISound(UISound.Click, this.confirmButton.gameObject);
                }
            );
            
            // 보상으로 나오는 카드 이미지의 세팅
            InitCardSprite();

            // Hidden after setup until an InitStageList message arrives.
            base.gameObject.SetActive(false);
        }
        //#endregion MonoBehaviour
        


	    //#region Message Handler
		[Melvezo.Handler]
		void InitStageList(OriginalStoryMessage.InitStageList msg) {
            base.gameObject.SetActive(true);

            // Listeners are replaced each time because the new one captures this message's
            // ComicsData.
            scrollRect.OnIndexChanged.RemoveAllListeners();
            scrollRect.OnIndexChanged.AddListener(
                (int index) => {
                    this.SetData(msg.ComicsData.Stages[index]);

                    // A stage is startable up to and including ProgressedStage; for example, with
                    // a value of 2, stages 0, 1 and 2 can be started and stage 3 cannot.
                    var isUnLock = index <= msg.ComicsData.ProgressedStage;
                    this.confirmButton.interactable = isUnLock;
                }
            );

            this.InitScrollContentLayout();

            scrollRect.Init();
            scrollRect.SetData(
                msg.ComicsData.Stages, scrollRect.CenterFactor, msg.ComicsData.ProgressedStage
            );

            var historyMsg = new UIHistoryModule.PushHistory();
            // Going back only hides the page; the scroll and listeners stay as they were until the
            // next InitStageList.
            historyMsg.OnBack = () => base.gameObject.SetActive(false);
            historyMsg.Dispatch();
		}
	    //#endregion Message Handler



        #region Public Method
        public void SetData(OriginalStoryStageData stageData) {
            this.stageData         = stageData;
            var rewardMode          = RewardDataRepository.GetRewardData(stageData.RepeatWinReward);

            // 에피소드 제목과 코멘트 텍스트 설정
            if(stageData.TitleKey != null) {
                titleText.SetTextTranslator(stageData.TitleKey);
            }
            else {
                titleText.text       = stageData.Title;
            }

            if(stageData.CommentKey != null) {
                commentText.SetTextTranslator(stageData.CommentKey);
            }
            else {
                commentText.text    = stageData.Comment;
            }

            // 보상 아이템 오브젝트 비활성화
            foreach(Transform child in this.rewardListGroup.transform) {
                child.SetActive(false);
            }

            // 보상 에티템 설정
            if (rewardMode.IsRewardCard1()) {
                var card = CardDataRepository.GetCardData(rewardMode.RewardName1);
                this.rewardCard1.SetActive(true);
                this.rewardCard1.Set(card, 1);
            }

            if (rewardMode.IsRewardCard2()) {
                var card = CardDataRepository.GetCardData(rewardMode.RewardName2);
                this.rewardCard2.SetActive(true);
                this.rewardCard2.Set(card, 1);
            }

            // Gold stays hidden when the reward amount is zero or less.
            if (rewardMode.RewardGold > 0) {
                this.rewardGoldItem.SetActive(true);
                this.rewardGold.text = string.Format("{0}G", rewardMode.RewardGold.ToString());
            }
        }
        #endregion



        #region Priavte Method
        /// <summary>
        /// 보상 UI 카드 컴포넌트의 셋업
        /// </summary>
        void InitCardSprite() {
            // Both card views come from one prefab at 0.68 scale. The gold item is moved under the
            // same group so the reset loop in SetData covers it too.
            var resource                = IxmeZa.BundleResources.Load<GameObject>("Prefabs/UI/Card/CARD_Hand");
            this.rewardCard1            = GameObject.Instantiate(resource, this.rewardListGroup.transform).GetComponent<CardView>();
            this.rewardCard1.transform.localScale = Vector3.one * 0.68f;
            this.rewardCard2            = GameObject.Instantiate(resource, this.rewardListGroup.transform).GetComponent<CardView>();
            this.rewardCard2.transform.localScale = Vector3.one * 0.68f;
            this.rewardGoldItem.transform.SetParent(this.rewardListGroup.transform);
        }

        void InitScrollContentLayout() {
            LayoutGroup contentView = this.scrollRect.content.GetComponent<LayoutGroup>();
            int scrollRectTransform = (int)(this.scrollRect.transform as RectTransform).rect.width;
            // Same centring rule as the episode page: each side is padded by half of the view
            // width minus the item width, using integer division.
            int scrollMarginSize    = (scrollRectTransform - (int)itemSample.rect.width) / 2;
            contentView.padding.left  = scrollMarginSize;
            contentView.padding.right = scrollMarginSize;
        }
        #endregion
    }
}
