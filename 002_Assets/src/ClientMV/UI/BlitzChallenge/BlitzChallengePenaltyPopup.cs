/*
 * Shows a popup with the player's win count for today in Blitz Challenge, the penalty or bonus
 * values tied to it, and the local time of the next daily reset. Awake makes a background tap and
 * the OK button both close the popup with the cancel sound, then hides the object. The Show
 * handler fills every label from the message, computes the reset time from the device clock, and
 * only then opens the popup.
 */
using ClientMV.Data;
using ClientMV.Localization;
using ClientMV.Sound;
using ClientMV.UI.StateSelector;
using Melvezo;
using IxmeZa;
using System;
using UnityEngine;
using UnityEngine.UI;

namespace ClientMV.UI.BlitzChallenge
{
    using static ClientMV.Data.DB;
    public class BlitzChallengePenaltyPopup : BasePopup
    {
        [SceneObject("./Background")]
        private BackgroundTrigger bgTrigger;

        [SceneObject("./TierIcon_LargeNew_V3")]
        private StateSelector_V3 tierIconSelector;

        [SceneObject("./Text_MyRecord")]
        private TextTranslator winText;

        [SceneObject("./Text_PlayerLeaderHp")]
        private Text playerLeaderHPText;

        [SceneObject("./Text_MyActionCardCostStat")]
        private Text myActionCostPenalty;

        [SceneObject("./Text_OpponentCharacterStat")]
        private Text opponentCharacterStatText;

        [SceneObject("./Text_WinningPoint")]
        private Text winningPointText;

        [SceneObject("./ResetTimeText")]
        private TextTranslator resetTimeText;

        [SceneObject("./Button_OK")]
        private Button confirmButton;

        protected override void Awake()
        {
            base.Awake();
            bgTrigger.AddListener(() =>
            {
                Close();
                SoundModule.PlayUISound(UISound.Cancel, bgTrigger);
            });

            this.confirmButton.onClick.AddListener(() =>
            {
                this.Close();
                SoundModule.PlayUISound(UISound.Cancel, bgTrigger);
            });

            // The popup stays hidden until a Show message arrives; the handler calls Open as its
            // last step.
            gameObject.SetActive(false);
        }

        public class Show : MessageBase
        {
            public string Tier;
            public int TodayWin;
            public float PlayerLeaderHPPer;
            public int MyActionCardCost;
            public float OpponentAddCharacterStatPer;
            public int WinningBonusPoint;
            public DrasaBex.Timestamp PenaltyResetTime;
        }

        [Handler]
        private void Handler(Show msg)
        {
            BlitzChallengeTierData todayTier = BlitzChallengeDataRepository.GetTierData(msg.Tier);
            tierIconSelector.Set(todayTier.Icon);

            winText.SetStringFormatArgs(msg.TodayWin);
            winText.ApplyTranslate();

            // PlayerLeaderHPPer is a percentage where 100 means no change. A value of 80 gives hp
            // -20, shown as "-20%" in orange, and 120 gives "+20%" in blue. Exactly 100 gives 0,
            // which takes the negative branch and reads "-0%".
            float hp = msg.PlayerLeaderHPPer - 100;
            float charStat = msg.OpponentAddCharacterStatPer;
            int cost = msg.MyActionCardCost;
            playerLeaderHPText.CheckDefaultFont().text = hp > 0 ? string.Format("<color=#0097ed>+{0}%</color>", hp) : string.Format("<color=#ff5a19>-{0}%</color>", -hp);
            // The cost is always prefixed with "+" and drawn in the penalty color, whatever its
            // sign.
            myActionCostPenalty.CheckDefaultFont().text = string.Format("<color=#ff5a19>+{0}</color>", cost);
            // Unlike the HP line, zero counts as non-negative here, so 0 shows as "+0%" in blue.
            opponentCharacterStatText.CheckDefaultFont().text = charStat >= 0 ? string.Format("<color=#0097ed>+{0}%</color>", charStat) : string.Format("<color=#ff5a19>-{0}%</color>", -charStat);
            // Only positive points get an explicit "+". Negative values carry their own minus from
            // formatting, and 0 shows as plain "0".
            winningPointText.CheckDefaultFont().text = string.Format("{0}{1}", msg.WinningBonusPoint > 0 ? "+" : "", msg.WinningBonusPoint);

            // Next reset is 01:00 UTC of the following day, with the current minutes subtracted
            // but seconds kept. At 14:37 UTC, hourR is 11, so now + 11h is 01:37 and minus 37
            // minutes gives 01:00. At 00:20 UTC, hourR is 25, which also lands on 01:00 the next
            // day.
            int hourR = 25 - DateTime.UtcNow.Hour;
            DateTime serverResetTimeUTC = DateTime.UtcNow + TimeSpan.FromHours(hourR) - TimeSpan.FromMinutes(DateTime.UtcNow.Minute);
            // The UTC instant is shifted into the device's time zone, and the hour is then turned
            // into a 12-hour value. Hours 13–23 become 1–11 PM, 12 stays 12 PM, and hour 0 stays 0
            // AM, so it shows as "AM 00:00".
            var resetTimeLocal = TimeZone.CurrentTimeZone.ToLocalTime(serverResetTimeUTC);
            var nextDayHour = resetTimeLocal.Hour;
            var nextDayMinute = resetTimeLocal.Minute;
            string ampm = "AM";
            if (nextDayHour >= 12)
            {
                if (nextDayHour > 12)
                    nextDayHour -= 12;
                ampm = "PM";
            }
            // Passed as one preformatted argument such as "PM 03:00" into the translator's format
            // string.
            this.resetTimeText.SetStringFormatArgs(string.Format("{0} {1:00}:{2:00}", ampm, nextDayHour, nextDayMinute));

            this.Open();
        }

    }
}
