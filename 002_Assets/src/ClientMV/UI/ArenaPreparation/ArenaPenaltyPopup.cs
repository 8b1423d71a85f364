/*
 * Fills in and opens a popup describing the arena penalty state from a Show message. The handler
 * looks up the tier icon and writes today's wins, the player's leader HP change, the opponent's
 * starting resource and stat bonus, and the win bonus. It then computes the next reset time in the
 * device's local time before calling Open. Awake wires the background and the OK button to close
 * the popup, and hides the popup until a Show arrives.
 */
using ClientMV.Data;
using ClientMV.Localization;
using ClientMV.Sound;
using ClientMV.UI.StateSelector;
using Melvezo;
using DrasaBex;
using System;
using UnityEngine;
using UnityEngine.UI;

namespace ClientMV.UI.ArenaPreparation
{
	public class ArenaPenaltyPopup : BasePopup
	{
		public class Show : Melvezo.MessageBase
		{
			public string Tier;
			public int TodayWin;
			public float PlayerLeaderHPPer;
			public int OpponentAddDefaultResource;
			public float OpponentAddCharacterStatPer;
			public int WinningBonusPoint;
			public Timestamp PenaltyResetTime;
		}

		[SceneObject("./Background")]
		private BackgroundTrigger bgTrigger;

		[SceneObject("./TierIcon_LargeNew_V3")]
		private StateSelector_V3 tierIconSelector;
		[SceneObject("./Text_MyRecord")]
		private Localization.TextTranslator winText;
		[SceneObject("./Text_PlayerLeaderHp")]
		private Text playerLeaderHPText;
		[SceneObject("./Text_OpponentDefaultResource")]
		private Text opponentDefaultResourceText;
		[SceneObject("./Text_OpponentCharacterStat")]
		private Text opponentCharacterStatText;
		[SceneObject("./Text_WinningPoint")]
		private Text winningPointText;
		[SceneObject("./ResetTimeText")]
		private Localization.TextTranslator resetTimeText;
		[SceneObject("./Button_OK")]
		private Button confirmButton;

		[Handler]
		void Handler(Show msg)
		{
			var tierData = DB.AdvancedArenaDataRepository.GetTierData(msg.Tier);

			tierIconSelector.Set(tierData.Icon);
			winText.SetStringFormatArgs(msg.TodayWin);
			winText.ApplyTranslate();
			// The message gives HP as a percentage of normal, so 80 shows as -20% and 115 shows as
			// +15%.
			var playerLeaderHPChange = msg.PlayerLeaderHPPer - 100f;
			var opponentCharacterStatChange = msg.OpponentAddCharacterStatPer;
			var defaultInitialResource = 1;
			DB.CommonConstants.TryGetValue("InitialResourceDefault", out defaultInitialResource);
			// The opponent's starting resource is the common InitialResourceDefault constant plus
			// the message's extra amount.
			var opponentResource = msg.OpponentAddDefaultResource + defaultInitialResource;

			playerLeaderHPText.CheckDefaultFont().text = playerLeaderHPChange > 0 ?
				string.Format("<color=#0097ed>+{0}%</color>", playerLeaderHPChange) :
				string.Format("<color=#ff5a19>-{0}%</color>", -playerLeaderHPChange);
			opponentDefaultResourceText.CheckDefaultFont().text = $"{opponentResource}";
			opponentCharacterStatText.CheckDefaultFont().text = opponentCharacterStatChange >= 0 ?
				string.Format("<color=#0097ed>+{0}%</color>", opponentCharacterStatChange) :
				string.Format("<color=#ff5a19>-{0}%</color>", -opponentCharacterStatChange)
			;
			// Positive bonuses get an explicit plus sign; zero and negative values are printed as
			// the number alone.
			winningPointText.CheckDefaultFont().text = string.Format("{0}{1}", msg.WinningBonusPoint <= 0 ? string.Empty : "+", msg.WinningBonusPoint);

			const int utcOfResetTime = 25;
			var utcNow = DateTime.UtcNow;
			// Adding 25 minus the current UTC hour lands in hour 1 of the next UTC day. For
			// example, at 10:37 UTC this adds 15 hours to give 01:37, and the next steps subtract
			// the 37 minutes to reach 01:00.
			var hourCalculator = utcOfResetTime - utcNow.Hour;
			var timeOfUtcWillReset = DateTime.UtcNow + TimeSpan.FromHours(hourCalculator);
			var timeOfWillReset = timeOfUtcWillReset - TimeSpan.FromMinutes(DateTime.UtcNow.Minute);
			// Converts the reset moment to the device's time zone before it is formatted.
			var timeOfUserReset = TimeZone.CurrentTimeZone.ToLocalTime(timeOfWillReset);
			var hour = timeOfUserReset.Hour;
			var minute = timeOfUserReset.Minute;
			var amOrPm = "AM";

			// Converts to a 12-hour clock: hours 13 to 23 become 1 to 11 PM, 12 stays as 12 PM,
			// and 0 to 11 stay as AM.
			if (hour >= 12)
			{
				if (hour > 12)
					hour -= 12;
				amOrPm = "PM";
			}

			resetTimeText.SetStringFormatArgs($"{amOrPm} {hour:00}:{minute:00}");

			Open();
		}

		protected override void Awake()
		{
			base.Awake();

			bgTrigger.AddListener(() =>
			{
				Close();
				SoundModule.PlayUISound(UISound.Cancel, bgTrigger);
			});
			confirmButton.onClick.AddListener(() =>
			{
				Close();
				SoundModule.PlayUISound(UISound.Cancel, bgTrigger);
			});
			
			// Hidden at start; the Show handler's Open call is what brings it up.
			this.gameObject.SetActive(false);
		}
	}
}
