/*
 * Drives the arena entry panel. Awake starts with State None and wires the start and reward
 * buttons to dispatch battle messages. The InitializeArenaButton handler picks LowLevel, Preparing
 * or Unlock from the season and schedule, fills the start or end date text, and passes the state's
 * name to both status selectors. A pending reward then overrides only the button group to
 * ReceiveRewards, so State itself never holds that value. Readers of State see None until this
 * handler has run.
 */
using System;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Melvezo;
using ClientMV.Protocol;
using ClientMV.Localization;
using DrasaBex;

namespace ClientMV.UI.Battle
{
    class ArenaButton : MVUIPartBehaviour
    {
        /// <summary>
        /// Member names double as the status names sent to both selectors through ToString, so
        /// renaming one changes the string sent.
        /// </summary>
        public enum ArenaState
        {
            LowLevel = 0,
            Preparing,      // 시즌 준비중
            Unlock,         // ENTER
            ReceiveRewards, // RECEIVE REWARDS
            None
        }

        /// <summary>
        /// Payload for the handler below; a null Season or Schedule is allowed and yields LowLevel.
        /// </summary>
        public class InitializeArenaButton : MessageBase
        {
            public PVPSeason Season;
            public ScheduleRow Schedule;
            public bool IsSeasonReward;
        }

        [Melvezo.SceneObject("./ButtonGroup/StartButton")]
        private Button startButton;

        [Melvezo.SceneObject("./ButtonGroup/ReceiveRewardsButton")]
        private Button rewardButton;

        [Melvezo.SceneObject("./ButtonGroup")]
        StatusSelector buttonGroupStatusSelector;

        [Melvezo.SceneObject("./SeasonInfo_Preparing")]
        GameObject startTime;

        [Melvezo.SceneObject("./SeasonInfo_Progress")]
        GameObject endTime;

        [Melvezo.SceneObject("./SeasonInfo_Preparing/DateText")]
        Text startTimeText;

        [Melvezo.SceneObject("./SeasonInfo_Progress/StatusText")]
        Text seasonStatusText;

        [Melvezo.SceneObject("./SeasonInfo_Progress/DateText")]
        Text endTimeText;

        [Melvezo.SceneObject("AdvancedArena")]
        StatusSelector statusSelector;

        public ArenaState State { get; private set; }

        protected override void Awake()
        {
            base.Awake();
            State = ArenaState.None;

            startButton.onClick.AddListener(() =>
                new BattleMessage.GoArena().Dispatch());

            rewardButton.onClick.AddListener(() =>
            {
                new BattleMessage.ReceiveArenaReward().Dispatch();

                statusSelector.Set("GlowOff");
                // Re-applying the stored state after the dispatch moves the button group from
                // ReceiveRewards back to the regular button for that state, and the glow stays
                // off.
                SetState(State);
            });
        }

        [Melvezo.Handler]
        void OnHandler(InitializeArenaButton msg)
        {
            PVPSeason season = msg.Season;
            ScheduleRow schedule = msg.Schedule;
            bool isSeasonReward = msg.IsSeasonReward;

            // Any of these falls back to LowLevel without touching the date text: a missing
            // schedule, a missing season or end time, or a phase outside the three listed.
            if (schedule == null ||
                season == null || season.endTime.HasValue == false ||    // 시즌이 없는 경우
                (season.phase != EvtaRel.SeasonPhase.Running &&    // 시즌이 진행중이진 않은 경우
                    season.phase != EvtaRel.SeasonPhase.Preparing &&   // 시즌이 준비중이진 않은 경우
                    season.phase != EvtaRel.SeasonPhase.Finishing))    // 시즌이 끝나기 전 준비중인 경우
            {
                startTime.gameObject.SetActive(true);
                endTime.gameObject.SetActive(false);

                State = ArenaState.LowLevel;
                SetState(State);

                statusSelector.Set("GlowOff");
            }
            else if (Timestamp.FromDateTime(DateTime.UtcNow, Timezone.UTC) < schedule.startTime)
            {   // 현재 시간이 시작 시간보다 작음
                // Reached only with a running, preparing or finishing season whose schedule start
                // is still later than the current UTC time.
                startTime.gameObject.SetActive(true);
                endTime.gameObject.SetActive(false);

                // Time
                var startLocalTimeZone = TimeZone.CurrentTimeZone.ToLocalTime(
                    schedule.startTime.ToDateTime(DrasaBex.Timezone.UTC));
                // Converts the 24-hour clock to a 12-hour one: 13 becomes 1PM, 12 stays 12PM, 0
                // becomes 12AM and 9 stays 9AM.
                int startHour = startLocalTimeZone.Hour;
                string startHourType = "AM";
                if (startHour > 12)
                {
                    startHour = startHour - 12;
                    startHourType = "PM";
                }
                else if (startHour == 12)
                {
                    startHourType = "PM";
                }
                else if (startHour == 0)
                {
                    startHour = 12;
                }
                FontManager.CheckDefaultFont(startTimeText).text =
                    string.Format("STARTS ON <Color=#ffa200>{0}/{1} {2}{3}</color>"
                    , startLocalTimeZone.Month, startLocalTimeZone.Day, startHour, startHourType);

                State = ArenaState.Preparing;
                SetState(State);

                statusSelector.Set("GlowOff");
            }
            else
            {
                // Once the start time has passed, the end time is shown whatever the phase,
                // Finishing included.
                startTime.gameObject.SetActive(false);
                endTime.gameObject.SetActive(true);

                var endLocalTimeZone = TimeZone.CurrentTimeZone.ToLocalTime(
                    season.endTime.Value.ToDateTime(DrasaBex.Timezone.UTC));
                // Time
                int endHour = endLocalTimeZone.Hour;
                string endHourType = "AM";
                if (endHour > 12)
                {
                    endHour = endHour - 12;
                    endHourType = "PM";
                }
                else if (endHour == 12)
                {
                    endHourType = "PM";
                }
                else if (endHour == 0)
                {
                    endHour = 12;
                }

                // The shown number is the last colon-separated part of the key minus one, so a key
                // ending in ":3" shows Season 2.
                var seasonNames = season.seasonKey.Split(':');
                FontManager.CheckDefaultFont(seasonStatusText).text =
                   string.Format("Season {0} in progress", (seasonNames.Last().ToInt(0) - 1));

                FontManager.CheckDefaultFont(endTimeText).text =
                    string.Format("ENDS ON <Color=#ffa200>{0}/{1} {2}{3}</color>"
                    , endLocalTimeZone.Month, endLocalTimeZone.Day, endHour, endHourType);

                State = ArenaState.Unlock;
                SetState(State);

                statusSelector.Set("GlowOff");
            }

            // Applied after every branch, so a pending reward lights the glow and shows the
            // receive button even in LowLevel or Preparing.
            if (isSeasonReward)
            {
                statusSelector.Set("GlowOn");
                buttonGroupStatusSelector.Set(ArenaState.ReceiveRewards.ToString());
            }
        }

        /// <summary>
        /// Sends the same name to both selectors. Callers then set the glow on statusSelector, and
        /// that call comes after this one.
        /// </summary>
        void SetState(ArenaState state)
        {
            statusSelector.Set(state.ToString());
            buttonGroupStatusSelector.Set(state.ToString());
        }
    }
}
