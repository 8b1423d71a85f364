/*
 * Shows the rank PVP banner's season state and dispatches GoRankPVP when its start button is
 * clicked. When season info arrives, it picks LowLevel, Preparing or Unlock and writes the start
 * or end time as local month/day with a 12-hour hour. SetState pushes the chosen state's name to
 * both the banner selector and the button-group selector.
 */
using DrasaBex;

namespace ClientMV.UI.Battle
{
    using System;
    using System.Linq;
    using ClientMV.Data;
    using ClientMV.Localization;
    using Melvezo;
    using UnityEngine;
    using UnityEngine.UI;
    using ClientMV.DuelScene;
    using ClientMV.Sound;

    public class RankPVPButton : MVUIPartBehaviour
    {
        [SceneObject("./ButtonGroup/StartButton")]
        private Button startButton;

        [SceneObject("./ButtonGroup/ReceiveRewardsButton")]
        private Button rewardButton;

        [SceneObject("./ButtonGroup")]
        private StatusSelector buttonGroupStatusSelector;

        [SceneObject("./SeasonInfo_Preparing/DateText")]
        private Text startTimeText;

        [SceneObject("./SeasonInfo_Progress/StatusText")]
        private Text seasonStatusText;

        [SceneObject("./SeasonInfo_Progress/DateText")]
        private Text endTimeText;

        // UI Anim
        [SceneObject("RankPVP")]
        private StatusSelector statusSelector;

        /// <summary>
        /// Member names are sent as status names to both selectors, so renaming one needs a
        /// matching selector status.
        /// </summary>
        public enum RankPVPState
        {
            LowLevel,
            Preparing,
            Unlock,
            None
        }

        /// <summary>
        /// Starts as None in Awake and afterwards changes only through SetState.
        /// </summary>
        public RankPVPState State       { get; private set; }
        public float        BandDuration = 10f;

        protected override void Awake()
        {
            base.Awake();
            State = RankPVPState.None;

            startButton.onClick.AddListener(() => { new BattleMessage.GoRankPVP().Dispatch(); });

            rewardButton.onClick.AddListener(() => { });
        }

        public void SetState(RankPVPState state)
        {
            State = state;
            statusSelector.Set(state.ToString());
            buttonGroupStatusSelector.Set(state.ToString());
            // GlowOff is applied after the state name, so the banner ends with glow off whichever
            // state was set.
            statusSelector.Set("GlowOff");
        }

        [Handler]
        private void OnReceiveRankInfo(DuelRankingManagerModule.ReadSeasonInfoComplete msg)
        {
            // A missing schedule, season, start time or end time falls back to LowLevel. Once
            // LowLevel is set it stays, because that state alone also takes this branch.
            if (msg.Schedule == null ||
                msg.LastSeason == null ||
                msg.LastSeason.startTime.HasValue == false ||
                msg.LastSeason.endTime.HasValue == false ||
                State == RankPVPState.LowLevel)
            {
                SetState(RankPVPState.LowLevel);
                return;
            }


            // Before the schedule's start, the banner shows Preparing with the schedule start
            // time; otherwise it shows Unlock with the last season's end time.
            if (Timestamp.FromDateTime(DateTime.UtcNow, Timezone.UTC) < msg.Schedule.startTime)
            {
                var lastSeasonStartTime = TimeZone.CurrentTimeZone.ToLocalTime(msg.Schedule.startTime.ToDateTime(Timezone.UTC));

                var lastSeasonStart_hh = lastSeasonStartTime.Hour;
                var lastSeasonStart_mm = "AM";

                // 12-hour conversion: hour 0 becomes 12AM, 12 becomes 12PM, and 15 becomes 3PM.
                if (lastSeasonStart_hh >= 12)
                {
                    lastSeasonStart_hh -= 12;
                    lastSeasonStart_mm = "PM";
                }

                if (lastSeasonStart_hh == 0)
                    lastSeasonStart_hh = 12;

                // The date and hour are wrapped in a rich-text color tag, so Text needs rich text
                // enabled for the tag to be hidden.
                startTimeText.CheckDefaultFont().text
                    = $"STARTS ON <Color=#ffa200>{lastSeasonStartTime.Month}/{lastSeasonStartTime.Day} {lastSeasonStart_hh}{lastSeasonStart_mm}</color>";

                SetState(RankPVPState.Preparing);
            }
            else
            {
                var seasonEndTime = TimeZone.CurrentTimeZone.ToLocalTime(msg.LastSeason.endTime.Value.ToDateTime(Timezone.UTC));

                var seasonEnd_hh = seasonEndTime.Hour;
                var seasonEnd_mm = "AM";

                if (seasonEnd_hh >= 12)
                {
                    seasonEnd_hh -= 12;
                    seasonEnd_mm = "PM";
                }

                if (seasonEnd_hh == 0)
                    seasonEnd_hh = 12;

                // The season number shown is the segment after the last colon of seasonKey,
                // converted with ToInt.
                var elements = msg.LastSeason.seasonKey.Split(':');

                seasonStatusText.CheckDefaultFont().text
                    = $"Season {elements.Last().ToInt()} in progress";
                endTimeText.CheckDefaultFont().text
                    = $"ENDS ON <Color=#ffa200>{seasonEndTime.Month}/{seasonEndTime.Day} {seasonEnd_hh}{seasonEnd_mm}</color>";

                SetState(RankPVPState.Unlock);
            }
        }
    }
}
