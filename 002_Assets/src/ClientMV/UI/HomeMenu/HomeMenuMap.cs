/*
 * Drives the home menu's scrollable map of mode buttons. It wires each button's click to a routing
 * message and shows season status for the challenge, ranked and blitz entries. Each Init method
 * reads a season and its schedule and picks a state string (Empty, Preparing or Unlock, then
 * Rewards while a reward is pending) for a state selector. It also fills the date and season
 * texts, and a matching SetReceived call later restores the kept state. The entry, tutorial
 * overview and move-to-button scrolls share one tween slot keyed by this object's hash code, block
 * input while running and dispatch CompletedScroll on completion. The horde and blitz event modes
 * disable the map, and blitz defers its portal effect until the scene transition ends.
 */
using System;
using System.Linq;
using EvtaRel;
using EvtaRel.Data;
using UnityEngine;
using UnityEngine.UI;
using Melvezo;
using DG.Tweening;

using ClientMV.UI.Modal;
using ClientMV.Presentation;
using ClientMV.Localization;
using ClientMV.Data;
using ClientMV.Sound;
using ClientMV.UI.StateSelector;
using ClientMV.Protocol;
using ClientMV.DeckEditor;
using DeckType = ClientMV.DeckEditor.DeckType;
using ClientMV.DuelScene;
using ClientMV.CommonTools;
using ClientMV.ReddotIndicator;
using IxmeZa;

namespace ClientMV.UI.HomeMenu
{
    using static ClientMV.Data.DB;
    /// <summary>
    /// Scene references are bound through SceneObject paths. The three season entries (challenge,
    /// ranked, blitz) each keep a progress selector, date and status texts, a reward button and the
    /// last state string chosen for them.
    /// </summary>
    public class HomeMenuMap : MVUIPartBehaviour
    {
        /// <summary>
        /// Turned on when any scroll tween starts and off when it completes, so taps cannot reach
        /// the map while it moves.
        /// </summary>
        [SceneObject("InputBlockCanvas/InputBlock")]
        GameObject inputBlock;

        /// <summary>
        /// All click listeners for these buttons are attached in Init; the season entries also have
        /// their interactable state set by the Init and SetReceived methods.
        /// </summary>
        [SceneObject("./Content/Button_RankedPVP")]
		[HideInInspector] public readonly Button Button_RankedPvp;
		[SceneObject("./Content/Button_LoginReward")]
		[HideInInspector] public readonly Button button_LoginReward;
		[SceneObject("./Content/Button_QuickPVP")]
		[HideInInspector] public readonly Button Button_QuickPvp;
		[SceneObject("./Content/Button_Friends")]
		[HideInInspector] public readonly Button Button_Friends;
        [SceneObject("./Content/Button_Trial")]
		[HideInInspector] public readonly Button Button_Trial;
		[SceneObject("./Content/Button_Challenge")]
		[HideInInspector] public readonly Button Button_Challenge;
        [SceneObject("./Content/Button_SpecialMission")]
		[HideInInspector] public readonly Button Button_SpecialMission;
        [SceneObject("./Content/Button_MailBox")]
		[HideInInspector] public readonly Button Button_MailBox;
        [SceneObject("./Content/Button_Notice")]
		[HideInInspector] public readonly Button Button_Notice;
        [SceneObject("./Content/Button_Collection")]
		[HideInInspector] public readonly Button Button_Collection;
        [SceneObject("./Content/Button_Shop")]
		[HideInInspector] public readonly Button Button_Shop;
        [SceneObject("./Content/Button_Campaign")]
		[HideInInspector] public readonly Button Button_Campaign;
        [SceneObject("./Content/Button_DailyMission")]
		[HideInInspector] public readonly Button Button_DailyMission;
		[SceneObject("./Content/Button_Campaign/DescriptionText")]
		[HideInInspector] public readonly Text Button_Campaign_DescriptionText;
		[SceneObject("./Content/Button_EventNews")]
		[HideInInspector] public readonly Button Button_EventNews;
		[SceneObject("./Content/Button_Portal")]
		[HideInInspector] public readonly Button Button_Portal;
		[SceneObject("./Content/Button_Video")]
		[HideInInspector] public readonly Button Button_Video;
		[SceneObject("./Content/Button_Laboratory")]
		[HideInInspector] public readonly Button Button_Laboratory;
        [SceneObject("./Content/Button_HordeMode")]
		[HideInInspector] public readonly Button Button_HordeMode;
        [SceneObject("./Content/Button_Blitz")]
		[HideInInspector] public readonly Button Button_Blitz;

        /// <summary>
        /// Its content holds every map button. The entry and overview scrolls drive
        /// verticalNormalizedPosition, while MoveToButton tweens the content's anchored Y instead.
        /// </summary>
        [SceneObject("./Scroll View")] ScrollRect scrollRect;
        /// <summary>
        /// Parent for the seasonal banner instantiated by SetMainMenuBanner; both event modes hide
        /// it.
        /// </summary>
        [SceneObject("./EventBanner")] GameObject eventBanner;


        /// <summary>
        /// Selector driven with the strings Empty, Preparing, Unlock and Rewards by InitChallenge
        /// and SetReceivedChallengeReward.
        /// </summary>
        [SceneObject("./Content/Button_Challenge/Button/ProgressState")]
        StateSelector_V3 button_Challenge_ProgressState;
        [SceneObject("./Content/Button_Challenge/Button/ProgressState/SeasonInfo_Preparing/DateText")]
        TextTranslator button_Challenge_ProgressState_SeasonInfo_Preparing_DateText;
        [SceneObject("./Content/Button_Challenge/Button/ProgressState/SeasonInfo_Progress/StatusText")]
        TextTranslator button_Challenge_ProgressState_SeasonInfo_Progress_StatusText;
        [SceneObject("./Content/Button_Challenge/Button/ProgressState/SeasonInfo_Progress/DateText")]
        TextTranslator button_Challenge_ProgressState_SeasonInfo_Progress_DateText;
        [SceneObject("./Content/Button_Challenge/Button/ProgressState/ReceiveRewardsButton")]
        Button button_Challenge_ProgressState_ReceiveRewardsButton;
        /// <summary>
        /// Last state chosen by InitChallenge, never Rewards. SetReceivedChallengeReward reverts to
        /// it, and it is saved to PlayerPrefs so Awake can show it before fresh season data
        /// arrives.
        /// </summary>
        string challengeState;

        [SceneObject("./Content/Button_RankedPVP/Button/ProgressState")]
        StateSelector_V3 button_RankedPVP_ProgressState;
        [SceneObject("./Content/Button_RankedPVP/Button/ProgressState/SeasonInfo_Preparing/DateText")]
        TextTranslator button_RankedPVP_ProgressState_SeasonInfo_Preparing_DateText;
        [SceneObject("./Content/Button_RankedPVP/Button/ProgressState/SeasonInfo_Progress/StatusText")]
        TextTranslator button_RankedPVP_ProgressState_SeasonInfo_Progress_StatusText;
        [SceneObject("./Content/Button_RankedPVP/Button/ProgressState/SeasonInfo_Progress/DateText")]
        TextTranslator button_RankedPVP_ProgressState_SeasonInfo_Progress_DateText;
        [SceneObject("./Content/Button_RankedPVP/Button/ProgressState/ReceiveRewardsButton")]
        Button button_RankedPVP_ProgressState_ReceiveRewardsButton;
        /// <summary>
        /// Same role for the ranked entry. It also decides whether the ranked button is
        /// interactable once a reward has been received.
        /// </summary>
        string rankingArenaState;


        [SceneObject("./Content/Button_Blitz/Button/ProgressState")]
        StateSelector_V3 button_Blitz_ProgressState;
        [SceneObject("./Content/Button_Blitz/Button/ProgressState/SeasonInfo_Preparing/DateText")]
        TextTranslator button_Blitz_ProgressState_SeasonInfo_Preparing_DateText;
        [SceneObject("./Content/Button_Blitz/Button/ProgressState/SeasonInfo_Progress/StatusText")]
        TextTranslator button_Blitz_ProgressState_SeasonInfo_Progress_StatusText;
        [SceneObject("./Content/Button_Blitz/Button/ProgressState/SeasonInfo_Progress/DateText")]
        TextTranslator button_Blitz_ProgressState_SeasonInfo_Progress_DateText;
        [SceneObject("./Content/Button_Blitz/Button/ProgressState/ReceiveRewardsButton")]
        Button button_Blitz_ProgressState_ReceiveRewardsButton;
        /// <summary>
        /// Same role for the blitz entry, including the interactable decision in
        /// SetReceivedRankingBlitzReward.
        /// </summary>
        string rankingBlitzState;


        /// <summary>
        /// Faded to zero alpha over 0.5 s by the entry scroll, or cleared at once when another
        /// scroll is already running.
        /// </summary>
        [SceneObject("./BlackCover")] Image blackCover;

        // ScrollTo variables.
        [SerializeField, Sirenix.OdinInspector.BoxGroup("EntryScroll")]
        [Range(0f, 1f)]
        float entryNormalizedPosition;

        /// <summary>
        /// Seconds the entry scroll takes to go from entryNormalizedPosition down to 0, the bottom
        /// of a vertical ScrollRect.
        /// </summary>
        [SerializeField, Sirenix.OdinInspector.BoxGroup("EntryScroll")]
        float entryDuration;

        [SerializeField, Sirenix.OdinInspector.BoxGroup("EntryScroll")]
        Ease entryEasing;

        /// <summary>
        /// Seconds for the tutorial overview to scroll from the bottom (0) to the top (1).
        /// </summary>
        readonly float OVERVIEW_DURATION = 5.0f;
        /// <summary>
        /// Length of the MoveToButton tween, which starts after a fixed 0.5 s delay.
        /// </summary>
        readonly float MOVE_TO_DURATION = 0.5f;

        /// <summary>
        /// True while the tutorial overview tween runs. ShowEntryScroll checks it so it does not
        /// kill that tween.
        /// </summary>
        bool isOverviewScrolling;
        /// <summary>
        /// True while a MoveToButton tween runs, with the same guard in ShowEntryScroll.
        /// </summary>
        bool isTargetScrolling;

        /// <summary>
        /// One-shot callback. It runs after the next CompletedTransition or, in SetBlitzModeEvent,
        /// at once if no transition is in progress, and is cleared after running.
        /// </summary>
        System.Action onTransitionComplete;

        /// <summary>
        /// Payload-free message dispatched when any of the three scroll tweens completes.
        /// </summary>
        public class CompletedScroll : MessageBase
        {
            public CompletedScroll () : base ()
            {
            }
        }

        /// <summary>
        /// The entry scroll is started before the pending callback runs. The callback is then
        /// cleared so it fires only for one transition.
        /// </summary>
        [Melvezo.Handler]
        void Handler (SceneTransition.CompletedTransition msg)
        {
            ShowEntryScroll();
            if (onTransitionComplete != null) {
              onTransitionComplete();
              onTransitionComplete = null;
            }
        }




        /// <summary>
        /// Shows the challenge state cached by the last InitChallenge as soon as the object wakes.
        /// Only the value Unlock makes the button interactable, so a missing key leaves it
        /// disabled.
        /// </summary>
        protected override void Awake ()
        {
            base.Awake();
            Debug.Log(">>>>>>>>>>>>>>> HomeMenuMap <<<<<<<<<<<<<<<", scrollRect.content);
            string new_ChallengeState = PlayerPrefs.GetString("HomeMenuMap_ChallengeState");
            Button_Challenge.interactable = new_ChallengeState == "Unlock" ? true : false;
            button_Challenge_ProgressState.Set(new_ChallengeState);

        }


        /// <summary>
        /// Each call adds another listener to every button, so calling Init twice makes each click
        /// dispatch twice. Most buttons send an MVUIClick carrying a route string for the input
        /// module to resolve.
        /// </summary>
        public void Init ()
        {
            scrollRect.enabled = true;
            Button_Challenge.onClick.AddListener(()=>new MVUIInputModule.MVUIClick().Dispatch("GoChallenge"));
            Button_QuickPvp.onClick.AddListener(()=>new MVUIInputModule.MVUIClick().Dispatch("GoRandomPvp"));
            Button_Trial.onClick.AddListener(()=>new MVUIInputModule.MVUIClick().Dispatch("GoTrial"));
            Button_SpecialMission.onClick.AddListener(()=>new MVUIInputModule.MVUIClick().Dispatch("GoSpecialMission"));
            Button_RankedPvp.onClick.AddListener(()=>new MVUIInputModule.MVUIClick().Dispatch("GoRankedPvp"));
            Button_Laboratory.onClick.AddListener(()=>new MVUIInputModule.MVUIClick().Dispatch("GoLaboratory"));

            Button_Campaign.onClick.AddListener(()=>new MVUIInputModule.MVUIClick().Dispatch("Mission/Play Campaign"));
            button_LoginReward.onClick.AddListener(()=>new MVUIInputModule.MVUIClick().Dispatch("AttendanceCheck/Show"));
            Button_Friends.onClick.AddListener(()=>new MVUIInputModule.MVUIClick().Dispatch("Friends/Show"));
            Button_MailBox.onClick.AddListener(()=>new MVUIInputModule.MVUIClick().Dispatch("MailBox/Show"));
            Button_Notice.onClick.AddListener(()=>new MVUIInputModule.MVUIClick().Dispatch("Notice/Show"));
            Button_Shop.onClick.AddListener(()=>new MVUIInputModule.MVUIClick().Dispatch("MainMenu/Shop"));
            Button_DailyMission.onClick.AddListener(()=>new MVUIInputModule.MVUIClick().Dispatch("DailyMission/Show"));
            Button_EventNews.onClick.AddListener(()=>new MVUIInputModule.MVUIClick().Dispatch("EventNews/Show"));
            Button_Portal.onClick.AddListener(()=>new MVUIInputModule.MVUIClick().Dispatch("EventMode/Show"));
            // Collection and Video play the click sound themselves and dispatch their state switch
            // or popup message directly, without a route string.
            Button_Collection.onClick.AddListener(
              ()=> {
                SoundModule.PlayUISound(UISound.Click);
                new MVStateModule.SwitchToState(MVStateModule.State.CardBook).Dispatch(null);
              }
            );
            Button_Video.onClick.AddListener(
              ()=> {
                SoundModule.PlayUISound(UISound.Click);
                new ModalModule.OpenVideoHubPopup().Dispatch(null);
              }
            );
            Button_HordeMode.onClick.AddListener(()=>new MVUIInputModule.MVUIClick().Dispatch("GoInfinityMode"));
            Button_Blitz.onClick.AddListener(()=>new MVUIInputModule.MVUIClick().Dispatch("GoBlitzMode"));

            // Banner loading runs last, after all listeners are attached.
            SetMainMenuBanner();
        }

        /// <summary>
        /// Fills the challenge entry from a season and its schedule. isSeasonReward overlays the
        /// Rewards state on top of the computed one.
        /// </summary>
        public void InitChallenge (PVPSeason season, ScheduleRow schedule, bool isSeasonReward)
        {
            // If any needed UI reference is missing, it returns with no change, so both the
            // previous state and the saved PlayerPrefs value are kept.
            if (Button_Challenge == null || button_Challenge_ProgressState == null ||
              button_Challenge_ProgressState_SeasonInfo_Preparing_DateText == null ||
              button_Challenge_ProgressState_SeasonInfo_Progress_DateText == null ||
              button_Challenge_ProgressState_ReceiveRewardsButton == null)
            {
                return;
            }

            // No schedule, no season, no end time, or a phase other than Running, Preparing or
            // Finishing all give Empty with the button disabled. That value is not saved because
            // of the early return.
            if (schedule == null || season == null || season.endTime == null ||
                (season.phase != SeasonPhase.Running && season.phase != SeasonPhase.Preparing && season.phase != SeasonPhase.Finishing) )
            {
                challengeState = "Empty";
                Button_Challenge.interactable = false;
                button_Challenge_ProgressState.Set(challengeState);
                return;
            }

            // During Preparing the start time is shown. The season's own startTime wins over the
            // schedule's when it is set.
            if (season.phase == SeasonPhase.Preparing)
            {
                DrasaBex.Timestamp preparingTime = schedule.startTime;
                if (season.startTime != null) {
                    preparingTime = season.startTime.Value;
                }
                // Timestamps are treated as UTC and converted with the machine's current time
                // zone.
                DateTime localPreparingTime = (TimeZone.CurrentTimeZone).ToLocalTime(preparingTime.ToDateTime(DrasaBex.Timezone.UTC));
                // Converts to a 12-hour clock: hour 15 becomes 3 PM, 12 stays 12 PM and 9 stays 9
                // AM.
                int hr = localPreparingTime.Hour;
                string am_pm = "AM";
                if (localPreparingTime.Hour > 12) {
                    hr -= 12;
                    am_pm = "PM";
                }
                else if (localPreparingTime.Hour == 12) {
                    am_pm = "PM";
                }
                challengeState = "Preparing";
                Button_Challenge.interactable = false;
                button_Challenge_ProgressState.Set(challengeState);
                // The translated format string must take four arguments in this order: month, day,
                // hour and AM/PM.
                button_Challenge_ProgressState_SeasonInfo_Preparing_DateText.SetStringFormatArgs(new object[]{ localPreparingTime.Month, localPreparingTime.Day, hr, am_pm });
                button_Challenge_ProgressState_SeasonInfo_Preparing_DateText.ApplyTranslate();
            }
            else
            {
                // Running and Finishing are both shown as Unlock, with the season's end time as
                // the date.
                DateTime localEndTime = (TimeZone.CurrentTimeZone).ToLocalTime(season.endTime.Value.ToDateTime(DrasaBex.Timezone.UTC));
                int hr_end = localEndTime.Hour;
                string am_pm_end = "AM";
                if (localEndTime.Hour > 12) {
                    hr_end -= 12;
                    am_pm_end = "PM";
                }
                else if (localEndTime.Hour == 12) {
                    am_pm_end = "PM";
                }
                // The season number is the text after the last colon of seasonKey, read as an int
                // with 0 as the fallback. For example, a key ending in ":10" gives 10, and with
                // ChallengeSeasonView at 0 that becomes 2; a key ending in ":8" stays 8.
                int seasonNumber = season.seasonKey.Split(':').Last().ToInt(0);
                // 챌린지 오픈 시즌을 1부터 재시작하는 세팅을 했을 경우에 8시즌 이후로 밀림. FeatureMatrix 로 구분.
                if ((int)Melvezo.FeatureMatrix.Get("ChallengeSeasonView") == 0 && seasonNumber >= 9)
                {
                  seasonNumber -= 8;
                }
                challengeState = "Unlock";
                Button_Challenge.interactable = true;
                button_Challenge_ProgressState.Set(challengeState);
                button_Challenge_ProgressState_SeasonInfo_Progress_StatusText.SetStringFormatArgs(new object[]{ seasonNumber });
                button_Challenge_ProgressState_SeasonInfo_Progress_StatusText.ApplyTranslate();
                button_Challenge_ProgressState_SeasonInfo_Progress_DateText.SetStringFormatArgs(new object[]{ localEndTime.Month, localEndTime.Day, hr_end, am_pm_end });
                button_Challenge_ProgressState_SeasonInfo_Progress_DateText.ApplyTranslate();
            }

            // Rewards only changes the selector; challengeState keeps Unlock or Preparing so
            // SetReceivedChallengeReward can restore it. The listener clears every listener on the
            // button at its first click, so the reward request goes out once.
            if (isSeasonReward) {
                button_Challenge_ProgressState.Set("Rewards");
                button_Challenge_ProgressState_ReceiveRewardsButton.onClick.AddListener(()=>{
                    button_Challenge_ProgressState_ReceiveRewardsButton.onClick.RemoveAllListeners();
                    new MainMenuModule.ReceiveChallengeReward().Dispatch(null);
                });
            }

            // Saves the non-reward state that Awake reads on the next load.
            PlayerPrefs.SetString("HomeMenuMap_ChallengeState", challengeState);
            PlayerPrefs.Save();
        }

        /// <summary>
        /// Reverts the selector from Rewards to the kept state. Interactable is left as
        /// InitChallenge set it.
        /// </summary>
        public void SetReceivedChallengeReward ()
        {
          button_Challenge_ProgressState.Set(challengeState);
        }

        /// <summary>
        /// Same flow as InitChallenge, without the UI null guard and without saving to PlayerPrefs.
        /// isRankingArena decides whether the season state gates the ranked button.
        /// </summary>
        public void InitRankingArena (PVPSeason season, ScheduleRow schedule, bool isSeasonReward, bool isRankingArena)
        {
            // The Empty early return leaves the ranked button's interactable state as it was.
            if (schedule == null || season == null || season.endTime == null ||
                (season.phase != SeasonPhase.Running && season.phase != SeasonPhase.Preparing && season.phase != SeasonPhase.Finishing) )
            {
                rankingArenaState = "Empty";
                button_RankedPVP_ProgressState.Set(rankingArenaState);
                return;
            }

            if (season.phase == SeasonPhase.Preparing)
            {
                DrasaBex.Timestamp preparingTime = schedule.startTime;
                if (season.startTime != null) {
                    preparingTime = season.startTime.Value;
                }
                DateTime localPreparingTime = (TimeZone.CurrentTimeZone).ToLocalTime(preparingTime.ToDateTime(DrasaBex.Timezone.UTC));
                int hr = localPreparingTime.Hour;
                string am_pm = "AM";
                if (localPreparingTime.Hour > 12) {
                    hr -= 12;
                    am_pm = "PM";
                }
                else if (localPreparingTime.Hour == 12) {
                    am_pm = "PM";
                }
                rankingArenaState = "Preparing";
                button_RankedPVP_ProgressState.Set(rankingArenaState);
                button_RankedPVP_ProgressState_SeasonInfo_Preparing_DateText.SetStringFormatArgs(new object[]{ localPreparingTime.Month, localPreparingTime.Day, hr, am_pm });
                button_RankedPVP_ProgressState_SeasonInfo_Preparing_DateText.ApplyTranslate();
            }
            else
            {
                DateTime localEndTime = (TimeZone.CurrentTimeZone).ToLocalTime(season.endTime.Value.ToDateTime(DrasaBex.Timezone.UTC));
                int hr_end = localEndTime.Hour;
                string am_pm_end = "AM";
                if (localEndTime.Hour > 12) {
                    hr_end -= 12;
                    am_pm_end = "PM";
                }
                else if (localEndTime.Hour == 12) {
                    am_pm_end = "PM";
                }
                // The season number is parsed the same way as for the challenge, but with no
                // season offset.
                int seasonNumber = season.seasonKey.Split(':').Last().ToInt(0);
                rankingArenaState = "Unlock";
                button_RankedPVP_ProgressState.Set(rankingArenaState);
                button_RankedPVP_ProgressState_SeasonInfo_Progress_StatusText.SetStringFormatArgs(new object[]{ seasonNumber });
                button_RankedPVP_ProgressState_SeasonInfo_Progress_StatusText.ApplyTranslate();
                button_RankedPVP_ProgressState_SeasonInfo_Progress_DateText.SetStringFormatArgs(new object[]{ localEndTime.Month, localEndTime.Day, hr_end, am_pm_end });
                button_RankedPVP_ProgressState_SeasonInfo_Progress_DateText.ApplyTranslate();
            }

            // When isRankingArena is true only Unlock allows entry; otherwise the button stays
            // usable in any season phase.
            if (isRankingArena) {
                Button_RankedPvp.interactable = rankingArenaState == "Unlock" ? true : false;
            }
            else {
                Button_RankedPvp.interactable = true;
            }

            // A pending reward disables the ranked button until SetReceivedRankingArenaReward
            // re-enables it from the kept state.
            if (isSeasonReward) {
                button_RankedPVP_ProgressState.Set("Rewards");
                button_RankedPVP_ProgressState_ReceiveRewardsButton.onClick.AddListener(()=>{
                    button_RankedPVP_ProgressState_ReceiveRewardsButton.onClick.RemoveAllListeners();
                    new MainMenuModule.ReceiveRankingArenaReward().Dispatch(null);
                });
                Button_RankedPvp.interactable = false;
            }
        }

        /// <summary>
        /// Interactable follows the kept state alone: Unlock enables it and any other state
        /// disables it, whatever isRankingArena was.
        /// </summary>
        public void SetReceivedRankingArenaReward ()
        {
          button_RankedPVP_ProgressState.Set(rankingArenaState);
          Button_RankedPvp.interactable = rankingArenaState == "Unlock" ? true : false;
        }


        /// <summary>
        /// Mirrors InitRankingArena for the blitz entry, using isRankingBlitz and the blitz reward
        /// message.
        /// </summary>
        public void InitRankingBlitz (PVPSeason season, ScheduleRow schedule, bool isSeasonReward, bool isRankingBlitz)
        {
            if (schedule == null || season == null || season.endTime == null ||
                (season.phase != SeasonPhase.Running && season.phase != SeasonPhase.Preparing && season.phase != SeasonPhase.Finishing) )
            {
                rankingBlitzState = "Empty";
                button_Blitz_ProgressState.Set(rankingBlitzState);
                return;
            }

            if (season.phase == SeasonPhase.Preparing)
            {
                DrasaBex.Timestamp preparingTime = schedule.startTime;
                if (season.startTime != null) {
                    preparingTime = season.startTime.Value;
                }
                DateTime localPreparingTime = (TimeZone.CurrentTimeZone).ToLocalTime(preparingTime.ToDateTime(DrasaBex.Timezone.UTC));
                int hr = localPreparingTime.Hour;
                string am_pm = "AM";
                if (localPreparingTime.Hour > 12) {
                    hr -= 12;
                    am_pm = "PM";
                }
                else if (localPreparingTime.Hour == 12) {
                    am_pm = "PM";
                }
                rankingBlitzState = "Preparing";
                button_Blitz_ProgressState.Set(rankingBlitzState);
                button_Blitz_ProgressState_SeasonInfo_Preparing_DateText.SetStringFormatArgs(new object[]{ localPreparingTime.Month, localPreparingTime.Day, hr, am_pm });
                button_Blitz_ProgressState_SeasonInfo_Preparing_DateText.ApplyTranslate();
            }
            else
            {
                DateTime localEndTime = (TimeZone.CurrentTimeZone).ToLocalTime(season.endTime.Value.ToDateTime(DrasaBex.Timezone.UTC));
                int hr_end = localEndTime.Hour;
                string am_pm_end = "AM";
                if (localEndTime.Hour > 12) {
                    hr_end -= 12;
                    am_pm_end = "PM";
                }
                else if (localEndTime.Hour == 12) {
                    am_pm_end = "PM";
                }
                int seasonNumber = season.seasonKey.Split(':').Last().ToInt(0);
                rankingBlitzState = "Unlock";
                button_Blitz_ProgressState.Set(rankingBlitzState);
                button_Blitz_ProgressState_SeasonInfo_Progress_StatusText.SetStringFormatArgs(new object[]{ seasonNumber });
                button_Blitz_ProgressState_SeasonInfo_Progress_StatusText.ApplyTranslate();
                button_Blitz_ProgressState_SeasonInfo_Progress_DateText.SetStringFormatArgs(new object[]{ localEndTime.Month, localEndTime.Day, hr_end, am_pm_end });
                button_Blitz_ProgressState_SeasonInfo_Progress_DateText.ApplyTranslate();
            }

            // The same gating as the ranked entry: with isRankingBlitz only Unlock enables the
            // button.
            if (isRankingBlitz) {
                Button_Blitz.interactable = rankingBlitzState == "Unlock" ? true : false;
            }
            else {
                Button_Blitz.interactable = true;
            }

            // While the reward is pending the Blitz button stays disabled;
            // SetReceivedRankingBlitzReward re-enables it from rankingBlitzState.
            if (isSeasonReward) {
                button_Blitz_ProgressState.Set("Rewards");
                button_Blitz_ProgressState_ReceiveRewardsButton.onClick.AddListener(()=>{
                    button_Blitz_ProgressState_ReceiveRewardsButton.onClick.RemoveAllListeners();
                    new MainMenuModule.ReceiveRankingBlitzReward().Dispatch(null);
                });
                Button_Blitz.interactable = false;
            }
        }

        public void SetReceivedRankingBlitzReward ()
        {
          button_Blitz_ProgressState.Set(rankingBlitzState);
          Button_Blitz.interactable = rankingBlitzState == "Unlock" ? true : false;
        }

        /// <summary>
        /// Jumps to entryNormalizedPosition, then tweens the scroll down to 0 while fading the
        /// black cover. If another scroll is running it only clears the cover, so that scroll is
        /// not cut off.
        /// </summary>
        [Sirenix.OdinInspector.ButtonAttribute(Sirenix.OdinInspector.ButtonSizes.Large)]
        public void ShowEntryScroll ()
        {
            if (isOverviewScrolling) {
                blackCover.color = blackCover.color.OverrideAlpha(0);
                return;
            }

            if (isTargetScrolling) {
                blackCover.color = blackCover.color.OverrideAlpha(0);
                return;
            }

            // Kills whatever tween this map holds in the shared slot before starting the new one.
            ActiveTweenPool.Instance.Kill(GetHashCode());

            scrollRect.verticalNormalizedPosition = entryNormalizedPosition;

            // Join runs the scroll and the fade in parallel, so the sequence lasts as long as the
            // longer of entryDuration and 0.5 s.
            var s = DOTween.Sequence()
                .OnStart(()=>{ inputBlock.SetActive(true); })
                .OnComplete(()=>{
                    inputBlock.SetActive(false);
                    new CompletedScroll().Dispatch(null);
                })
                .Join(DOTween.To(
                    ()=>scrollRect.verticalNormalizedPosition,
                    x=>scrollRect.verticalNormalizedPosition = x,
                    0, entryDuration).SetEase(entryEasing))
                .Join(blackCover.DOFade(0, 0.5f));
            s.Play();

            // Registered under the same key so the next scroll call can kill it.
            ActiveTweenPool.Instance.Add(GetHashCode(), s);
        }

        /// <summary>
        /// Scrolls from the bottom to the top over OVERVIEW_DURATION with OutCubic easing.
        /// CompletedScroll is sent when it finishes.
        /// </summary>
        [Sirenix.OdinInspector.ButtonAttribute(Sirenix.OdinInspector.ButtonSizes.Large)]
        public void TutorialOverviewMapScroll ()
        {
            ActiveTweenPool.Instance.Kill(GetHashCode());
            // Set before the tween is built, so a ShowEntryScroll arriving in the meantime returns
            // early instead of killing this tween.
            isOverviewScrolling = true;
            scrollRect.verticalNormalizedPosition = 0;

            var tween = DOTween.To(
                    ()=>scrollRect.verticalNormalizedPosition,
                    x=>scrollRect.verticalNormalizedPosition = x,
                    1, OVERVIEW_DURATION).SetEase(Ease.OutCubic)
                .OnStart(()=>{ inputBlock.SetActive(true); })
                .OnComplete(()=>{
                    isOverviewScrolling = false;
                    inputBlock.SetActive(false);
                    new CompletedScroll().Dispatch(null);
                });

            ActiveTweenPool.Instance.Add(GetHashCode(), tween);
        }

        /// <summary>
        /// Centers the named content child in the viewport. If no such child exists, nothing
        /// happens and no flags change.
        /// </summary>
        public void MoveToButton (string name) {
            var t = scrollRect.content.FindChildByName(name);
            if (t != null) {
                ActiveTweenPool.Instance.Kill(GetHashCode());
                isTargetScrolling = true;

                var offsetY = t.localPosition.y;
                // min is the negative of how far the content overflows the viewport. For example,
                // a 3000-high content in a 1000-high viewport gives -2000.
                var min = (scrollRect.content.rect.height - scrollRect.viewport.rect.height) * -1f;
                // With those sizes, a child at y 1500 gives -1500 + 500 = -1000, which is inside
                // the range. A child at y 100 gives 400, which is clamped to 0, and one at y 3000
                // gives -2500, which is clamped to -2000.
                var position = (offsetY * -1) + (scrollRect.viewport.rect.height * 0.5f);

                // The tween starts after a 0.5 s delay. On completion it clears isTargetScrolling
                // and the input block and sends CompletedScroll.
                var tween = scrollRect.content.DOAnchorPosY(Mathf.Clamp(position, min, 0), MOVE_TO_DURATION)
                                    .SetEase(Ease.InOutCubic)
                                    .SetDelay(0.5f)
                                    .OnStart(()=>{ inputBlock.SetActive(true); })
                                    .OnComplete(()=>{
                                        isTargetScrolling = false;
                                        inputBlock.SetActive(false);
                                        new CompletedScroll().Dispatch(null);
                                    });

                ActiveTweenPool.Instance.Add(GetHashCode(), tween);
            }
        }

        /// <summary>
        /// Switches the map to horde event mode. The ranked selector is emptied if its button is
        /// active, every active button is disabled, and only the horde button is shown and
        /// re-enabled.
        /// </summary>
        public void SetHordeModeEvent () {

            // 영지전 비활성화
            if (Button_RankedPvp.IsActive()) {
              button_RankedPVP_ProgressState.Set("Empty");
            }

            // GetComponentsInChildren skips inactive objects by default, so hidden buttons keep
            // their current state.
            var bArray = scrollRect.content.GetComponentsInChildren<Button>();
            foreach (var b in bArray) {

                StateSelector_V3 ss = b.gameObject.GetComponent<StateSelector_V3>();
                if (ss != null) {
                  ss.Set(ReddotIndicatorModule.NEW_MARK_OFF);
                }
                b.interactable = false;
            }

            // Runs after the disable pass, so the horde button's interactable = true is not
            // overwritten.
            eventBanner.SetActive(false);
            Button_Trial.SetActive(false);
            Button_Challenge.SetActive(false);
            Button_HordeMode.SetActive(true);
            Button_HordeMode.interactable = true;
            SoundModule.StopPlaylist(1f);

            // Plays the siren effect in a loop under the scroll rect.
            var effect = EffectTool.PlayLoop("Prefabs/FX/Fx_Story_Siren", scrollRect.transform);
              // The added Canvas overrides sorting at order 10, so the effect sorts by its own
              // order instead of its parent canvas's.
              var canvas = effect.gameObject.AddComponent<Canvas>();
              canvas.overrideSorting = true;
              canvas.sortingOrder = 10;
        }

        /// <summary>
        /// Same disable pass as the horde mode, but the horde button is hidden too and no map
        /// button is re-enabled. Entry goes through the portal effect built in
        /// onTransitionComplete.
        /// </summary>
        public void SetBlitzModeEvent () {

            // 영지전 비활성화
            if (Button_RankedPvp.IsActive()) {
              button_RankedPVP_ProgressState.Set("Empty");
            }

            var bArray = scrollRect.content.GetComponentsInChildren<Button>();
            foreach (var b in bArray) {

                StateSelector_V3 ss = b.gameObject.GetComponent<StateSelector_V3>();
                if (ss != null) {
                  ss.Set(ReddotIndicatorModule.NEW_MARK_OFF);
                }
                b.interactable = false;
            }

            // Banner, trial and challenge are hidden after the buttons are disabled, as in the
            // horde mode.
            eventBanner.SetActive(false);
            Button_Trial.SetActive(false);
            Button_Challenge.SetActive(false);
            Button_HordeMode.SetActive(false);
            SoundModule.StopPlaylist(1f);

            // Plays the portal effect under this object and moves it to the last sibling so it
            // draws above the map. It then wires the first Button found inside the effect.
            onTransitionComplete = () => {
              var effect = (DirectorTool.PlayLoop("Prefabs/FX/Fx_UI_Blitz_MainMenu_Portal_Start", this.transform));
              effect.transform.SetAsLastSibling();
              var portalButton = (effect.transform).GetComponentInChildren<Button>();
              portalButton.onClick.AddListener(
                () => {
                  // Loads the BlitzStartDeck sample deck and submits it as the Blitz deck.
                  SampleDeckData deckData = InitialDeckDataRepository.Get("BlitzStartDeck");
                  DeckModule deck = GameSystem.FindModule<DeckModule>();

                  // The duel is created only inside the submission callback, so the deck list is
                  // submitted before the stage is loaded.
                  deck.SubmitDeckList(DeckType.Blitz, deckData.Cards.ToList(), EvtaRel.EnumImpl<EvtaRel.LeaderName>.FromRawValue("Me"), () => {
                    BlitzModeStageData stageData  = BlitzModeDataRepository.GetStageData(700001);
                    DuelFactory.CreateDuel(stageData);
                  });
                }
              );
              // Enabled after the listener is attached, so no click can arrive without a handler.
              portalButton.interactable = true;
            };

            // With no transition running the callback fires now and is cleared; otherwise Handler
            // runs it after CompletedTransition.
            ClientMV.Presentation.SceneTransition sceneTransition = GameSystem.FindModule<ClientMV.Presentation.SceneTransition>();
            if (sceneTransition.InTransition() == false) {
              onTransitionComplete();
              onTransitionComplete = null;
            }
        }

		/// <summary>
		/// Loads the seasonal main-menu banner into eventBanner. It exits early when a tutorial
		/// module exists with attendance still disabled, when no seasonal control module exists, or
		/// when no banner path is set.
		/// </summary>
		void SetMainMenuBanner()
        {
            TutorialModule tutorial = GameSystem.FindModule<TutorialModule>();
            // A missing tutorial module does not block the banner; only a present module with
            // attendance disabled does.
            var isAttendLocked = tutorial != null && !tutorial.AttendanceCheckEnabled;
            if (isAttendLocked)
				return;

			SeasonalControlModule seasonalControl = GameSystem.FindModule<SeasonalControlModule>();
            if (seasonalControl == null)
                return;

			// The banner prefab path comes from the seasonal control module under the
			// MainMenuBanner key.
			string path = seasonalControl.GetPrefabPath("MainMenuBanner");
            if(path.IsNullOrEmpty())
                return;

			// Nothing is instantiated unless both the prefab and eventBanner exist. A new copy is
			// added under eventBanner on each call.
			GameObject prefab = BundleResources.Load<GameObject>(path);
			if (prefab != null && eventBanner != null)
			{
				GameObject banner = Instantiate(prefab, eventBanner.transform);
			}

		}
    }
}
