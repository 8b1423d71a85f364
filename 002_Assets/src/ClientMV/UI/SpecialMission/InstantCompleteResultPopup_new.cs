/*
 * Result popup for instant completion. Initialize fills the stage title, the reward rounds and the
 * two repeat buttons. On the first call it opens the popup, whose open tween ends by starting
 * PlayChore; on later calls it starts PlayChore directly. PlayChore plays each round in order and
 * then re-enables the background, confirm and repeat buttons. Pressing a repeat button locks the
 * popup through DisableButton and dispatches UseInstantTicket with that button's count. money,
 * button1Count and button2Count are set by SetButtonText and read by the click handlers and
 * PlayChore.
 */
namespace ClientMV.UI.SpecialMission
{
	using System.Collections;
	using System.Collections.Generic;
	using System.Linq;
	using UnityEngine;
	using UnityEngine.UI;
	using DG.Tweening;
    using Melvezo;
    using ClientMV.Data;
    using static ClientMV.Data.DB;
    using ClientMV.UI.Modal;
    using ClientMV.UI.StateSelector;
    using ClientMV.Localization;
    using System;
    using ClientMV.Sound;
    using EvtaRel.Data;
    using EvtaRel;
    using ClientMV.UI.Common;
    public class InstantCompleteResultPopup_new : BasePopup
	{
        [ SceneObject ( "./Background" ) ]
        private BackgroundTrigger bgTrigger;

        [ SceneObject ( "./StageTitleGroup" ) ]
        private StateSelector_V3 selector;

        [ SceneObject ( "./StageText" ) ]
        private TextTranslator stageText;

        [SceneObject("./ScrollRect") ]
	    private MVScrollRect scrollRect;

        [ SceneObject ( "./InstantCompleteButton" ) ]
        private Button button1;

        [ SceneObject ( "./InstantCompleteButton/Text" ) ]
        private Text button1Text;

        [ SceneObject ( "./InstantCompleteButton/TextDisable" ) ]
        private Text button1DisableText;

        [ SceneObject ( "./InstantCompleteButton/CostText" ) ]
        private Text button1CostText;

        [ SceneObject ( "./InstantCompleteButton (1)" ) ]
        private Button button2;

        [ SceneObject ( "./InstantCompleteButton (1)/Text" ) ]
        private TextTranslator button2Text;

        [ SceneObject ( "./InstantCompleteButton (1)/TextDisable" ) ]
        private Text button2DisableText;

        [ SceneObject ( "./InstantCompleteButton (1)/CostText" ) ]
        private Text button2CostText;

        [ SceneObject ( "./ConfirmButton" ) ]
        private Button confirmButton;

        /// <summary>
        /// Owned instant-complete tickets, read in SetButtonText; it is 0 when the money query
        /// fails.
        /// </summary>
        private int money;

        /// <summary>
        /// Tickets spent by the first repeat button.
        /// </summary>
        private int button1Count;

        /// <summary>
        /// Tickets spent by the second repeat button; 0 means that button is hidden.
        /// </summary>
        private int button2Count;

        private int stageID;

        /// <summary>
        /// False until the first Initialize, which opens the popup; later calls only replay the
        /// rounds.
        /// </summary>
        private bool initialzie = false;

        [SerializeField]
        private float moveDelay = 0.3f;

        [SerializeField]
        private float playDelay = 0.3f;

        protected override void Awake()
        {
            base.Awake();

            // Closing through the background restores the Sub info state that replaced it on the
            // first open.
            this.bgTrigger.AddListener(() => 
            {
                new UserProfile.ChangeInfoState { State = UserProfile.InfoState.Sub }.Dispatch();
                this.Close();
            });

            this.button1.onClick.AddListener(() =>
            {
                // Everything is locked first, so no further request can be dispatched while the
                // rounds replay.
                this.DisableButton();
                new InstantCompleteModule.UseInstantTicket { StageID = this.stageID, Count = this.button1Count }.Dispatch();
                SoundModule.PlayUISound(UISound.Click, this.button1.gameObject);
            });

            this.button2.onClick.AddListener(() =>
            {
                this.DisableButton();
                new InstantCompleteModule.UseInstantTicket { StageID = this.stageID, Count = this.button2Count }.Dispatch();
                SoundModule.PlayUISound(UISound.Click, this.button2.gameObject);
            });

            this.confirmButton.onClick.AddListener(() =>
            {
                SoundModule.PlayUISound(UISound.Click, this.confirmButton.gameObject);
                this.Close();
            });
        }

        private IEnumerator PlayChore()
        {
            // The scroll items are read only after the popup is displayed and one more frame has
            // passed.
            yield return WaitFor.OnDisplaying();
            yield return null;
            List<ScrollItem> scrollItemList = this.scrollRect.GetItemList();
            // Items are ordered by their parent object's name parsed as an integer, so every
            // parent name must be numeric or int.Parse throws.
            scrollItemList.Sort((a, b) =>
            {
                return int.Parse(a.transform.parent.name).CompareTo(int.Parse(b.transform.parent.name));
            });

            for (int scrollIndex = 0; scrollIndex < scrollItemList.Count; ++scrollIndex)
            {
                // From the third item on, the view snaps each item to the back edge over 0.3
                // seconds before it plays; the first two play without scrolling.
                if (scrollIndex >= 2)
                {
                    this.scrollRect.MoveToItem(scrollIndex, MVScrollRect.SnapPosition.Back, 0.3f);
                }

                yield return WaitFor.Seconds(moveDelay);

                InstantCompleteScrollItem scrollItem = scrollItemList[scrollIndex] as InstantCompleteScrollItem;

                // A single round gets the single-run title instead of a round number.
                if (scrollItemList.Count == 1)
                {
                    scrollItem.SetSingle();
                }
                scrollItem.Play();
                // The level-up check runs after every round, so a level-up popup can be dispatched
                // partway through the sequence.
                if (new IsLevelUp().Query())
                {
                    new LevelUpPopupMessage().Dispatch();
                }
                yield return WaitFor.Seconds(playDelay);
            }

            this.bgTrigger.SetTriggerActive(true);
            confirmButton.interactable = true;
            // A button is usable only when the owned tickets cover its count, and its cost text
            // turns red otherwise. Example: 3 tickets with counts 1 and 3 leave both buttons
            // usable.
            button1.interactable = money >= button1Count;
            button2.interactable = money >= button2Count;
            this.button1CostText.color = !this.button1.interactable ? Color.red : Color.white;
            this.button2CostText.color = !this.button2.interactable ? Color.red : Color.white;

            // Releases the back-button locks set by DisableButton.
            new UIHistoryModule.SetBackButton { LockSceneTranslate = false, LockPopupClose = false }.Dispatch();
        }

        public void Initialize(int stageID, List<IEnumerable<MailRewardData>> rewardList)
        {
            this.stageID = stageID;
            StageDifficulty difficulty = DB.SpecialMissionDataManager.GetStageDifficultyByID(stageID);
            int chapterNumber = DB.SpecialMissionDataManager.GetChapterNumberByID(stageID);
            int stageOrder = DB.SpecialMissionDataManager.GetStageOrderByID(stageID);
            this.selector.Set(difficulty.ToString());
            this.stageText.SetStringFormatArgs(chapterNumber, stageOrder);
            this.stageText.ApplyTranslate();

            // The base count is the number of rounds just played, capped at 5.
            SetButtonText(Math.Min(rewardList.Count, 5));
            // The buttons stay locked while the new rounds play.
            this.DisableButton();

            List<IScrollItemData> scrollDataList = new List<IScrollItemData>();
            for (int i = 0; i < rewardList.Count; ++i)
            {
                // Index is the round's zero-based position and is later shown as round Index + 1.
                scrollDataList.Add(new InstantCompleteScrollData() { Index = i, RewardDataList = rewardList[i].ToList() });
            }
            this.scrollRect.SetData(scrollDataList);

            if (initialzie == false)
            {
                this.Open();
                new UserProfile.ChangeInfoState { State = UserProfile.InfoState.Sub_TitleOnly }.Dispatch();
                initialzie = true;
            }
            else
            {
                Melvezo.Chore.Execute(this.PlayChore());
            }
        }

        public override Tween GetOpenSequence()
        {
            Sequence sequnce = DOTween.Sequence();
            sequnce.Append(base.GetOpenSequence());
            // Rounds start playing only after the open animation finishes.
            sequnce.OnComplete(() => {
                Melvezo.Chore.Execute(this.PlayChore());
            });
            return sequnce;


        }

        /// <summary>
        /// Derives both counts from the ticket balance. With fewer than 5 rounds, button1 repeats
        /// once and button2 up to 5 times, so 3 tickets give 1 and 3. With 5 rounds, button1 gets
        /// min(tickets, 5) and button2 gets min(tickets, 10), so 7 tickets give 5 and 7.
        /// </summary>
        private void SetButtonText(int baseCount)
        {
            MoneyModule.GetMoneyQuery moneyQuery = new MoneyModule.GetMoneyQuery(MoneyType.InstantCompleteTicket.RawValue);
            this.money = moneyQuery.Query()
                ? moneyQuery.Money
                : 0;
            if (baseCount < 5)
            {
                this.button1Count = 1;
                this.button2Count = Math.Min(this.money, 5);
            }
            else
            {
                this.button1Count = Math.Min(this.money, baseCount);
                this.button2Count = Math.Min(this.money, baseCount * 2);
            }

            // A second button that would not spend more than the first is dropped. For example, 1
            // ticket with fewer than 5 rounds gives 1 and 1, so button2Count becomes 0.
            if (this.button2Count <= this.button1Count)
            {
                this.button2Count = 0;
            }

            FontManager.CheckDefaultFont(this.button1CostText).text = string.Format("{0}/{1}", button1Count, this.money);
            // With no second button, button1 uses the label that shows no count.
            if (this.button2Count == 0)
            {
                this.button1Text.SetTextTranslator("Text/_workbench_jdoe01_3/Canvas/Text/9F40707D"); //최대한 돌파하기
                this.button1DisableText.SetTextTranslator("Text/_workbench_jdoe01_3/Canvas/Text/9F40707D"); //최대한 돌파하기
            }
            else
            {
                this.button1Text.SetTextTranslator("Text/_workbench_jdoe01_3/Canvas/InstantCompleteResultPopup/Frame/ButtonGroup/InstantCompleteButton/Button/Text/DA1664D1", this.button1Count); // 1/{0}회 돌파
                this.button1DisableText.SetTextTranslator("Text/_workbench_jdoe01_3/Canvas/InstantCompleteResultPopup/Frame/ButtonGroup/InstantCompleteButton/Button/Text/DA1664D1", this.button1Count); // 1/{0}회 돌파
            }

            // With no tickets, only the confirm button remains.
            this.confirmButton.SetActive(this.money == 0);
            this.button1.SetActive(this.money > 0);
            this.button2.SetActive(this.button2Count > 0);

            FontManager.CheckDefaultFont(this.button2CostText).text = string.Format("{0}/{1}", button2Count, this.money);
            this.button2Text.SetStringFormatArgs(this.button2Count);
            this.button2Text.ApplyTranslate();
            // The disabled label copies the translated enabled text.
            FontManager.CheckDefaultFont(this.button2DisableText).text = this.button2Text.text;
        }

        /// <summary>
        /// Blocks every way of leaving or repeating (background tap, confirm, both buttons and the
        /// back button) until PlayChore finishes.
        /// </summary>
        private void DisableButton()
        {
            this.bgTrigger.SetTriggerActive(false);
            this.confirmButton.interactable = false;
            this.button1.interactable = false;
            this.button2.interactable = false;

            new UIHistoryModule.SetBackButton { LockSceneTranslate = true, LockPopupClose = true }.Dispatch();
        }
    }
}
