/*
 * Shows the arena challenge penalty popup. A Show message carries one tier's win count and penalty
 * values, and the handler turns them into coloured percentages, a resource count, a bonus-point
 * string and the next daily reset time, then opens the popup. Awake wires the background and the
 * OK button to close it with a cancel sound and hides the object, so it stays hidden until a Show
 * message arrives.
 */
using System;
using Melvezo;
using DG.Tweening;
using DrasaBex;
using ClientMV.Sound;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;
using ClientMV.Localization;
using ClientMV;
using ClientMV.Data;
using ClientMV.UI.StateSelector;

namespace ClientMV.UI.ArenaPreparation
{
	public class ChallengePenaltyPopup : BasePopup
	{
		//=========================================================================================
		#region Conditional Type

		public class Show : MessageBase
		{
			public string	Tier;

			public int		TodayWin;

			/// <summary>
			/// Percent of normal leader HP: 100 means unchanged, so the handler displays this value
			/// minus 100.
			/// </summary>
			public float	PlayerLeaderHPPer;

			/// <summary>
			/// Added to the InitialResourceDefault constant before display; it is not shown on its
			/// own.
			/// </summary>
			public int	OpponentAddDefaultResource;

			public float	OpponentAddCharacterStatPer;

			public int		WinningBonusPoint;

			public Timestamp	PenaltyResetTime;

		}

		#endregion
		//=========================================================================================
		#region Internal Fields

		[SceneObject( "./Background" )]
		private BackgroundTrigger bgTrigger;

		[SceneObject( "./TierIcon_LargeNew_V3" )]
		private StateSelector_V3 tierIconSelector;

		[SceneObject( "./Text_MyRecord" )]
		private TextTranslator winText;

		[SceneObject( "./Text_PlayerLeaderHp" )]
		private Text playerLeaderHPText;

		[SceneObject( "./Text_OpponentDefaultResource" )]
		private Text opponentDefaultResourceText;

		[SceneObject( "./Text_OpponentCharacterStat" )]
		private Text opponentCharacterStatText;

		[SceneObject( "./Text_WinningPoint" )]
		private Text winningPointText;

		[SceneObject( "./ResetTimeText" )]
		private TextTranslator resetTimeText;

		[SceneObject( "./Button_OK" )]
		private Button confirmButton;

		#endregion

		//=========================================================================================
		#region Lifecycle

		protected override void Awake()
		{
			base.Awake();

			this.bgTrigger.AddListener( () =>
			{
				this.Close();
				SoundModule.PlayUISound( UISound.Cancel, this.bgTrigger );
			} );

			this.confirmButton.onClick.AddListener( () =>
			{
				this.Close();
				SoundModule.PlayUISound( UISound.Cancel, this.bgTrigger );
			} );

			// Starts hidden; only the Show handler makes it visible, through Open.
			this.gameObject.SetActive( false );
		}

		[Handler]
		private void Handler( Show msg )
		{
			var tierData = DB.AdvancedArenaDataRepository.GetTierData( msg.Tier );
			this.tierIconSelector.Set( tierData.Icon );

			// Format args must be set before ApplyTranslate, which builds the text from them.
			this.winText.SetStringFormatArgs( msg.TodayWin );
			this.winText.ApplyTranslate();

			var playerLeaderHPDiff = msg.PlayerLeaderHPPer - 100f;
			var opponentCharacterStatDiff = msg.OpponentAddCharacterStatPer;

			int initialResourceDefault = 1;
			DB.CommonConstants.TryGetValue( "InitialResourceDefault", out initialResourceDefault );
			var opponentDefaultResource = msg.OpponentAddDefaultResource + initialResourceDefault;

			// Example: 80 gives a diff of -20 and shows '-20%' in ff5a19, while 115 shows '+15%'
			// in 0097ed. Exactly 100 falls in the first branch and reads '-0%'.
			this.playerLeaderHPText.CheckDefaultFont().text = playerLeaderHPDiff <= 0f ?
				string.Format( "<color=#ff5a19>-{0}%</color>", -playerLeaderHPDiff ) :
				string.Format( "<color=#0097ed>+{0}%</color>", playerLeaderHPDiff );

			this.opponentDefaultResourceText.CheckDefaultFont().text = opponentDefaultResource.ToString();

			// Zero counts as non-negative here, so 0 reads '+0%' and -5 reads '-5%'.
			this.opponentCharacterStatText.CheckDefaultFont().text = opponentCharacterStatDiff >= 0f ?
				string.Format( "<color=#0097ed>+{0}%</color>", opponentCharacterStatDiff ):
				string.Format( "<color=#ff5a19>-{0}%</color>", -opponentCharacterStatDiff );
			
			// Only positive values get a '+': 5 gives '+5', 0 gives '0', and -3 keeps its own
			// minus as '-3'.
			this.winningPointText.CheckDefaultFont().text = string.Format( "{0}{1}", (msg.WinningBonusPoint <= 0) ? string.Empty : "+" , msg.WinningBonusPoint );

			// Next 01:00 UTC. At 22:37 UTC it adds (24-22)%24+1 = 3 hours and takes off 37
			// minutes, landing on 01:00 the next day. At 00:15 the modulo gives 0, so it lands on
			// 01:00 the same day. Seconds are not cleared.
			var resetTimeCalc = DateTime.UtcNow + TimeSpan.FromHours((24 - DateTime.UtcNow.Hour) % 24 + 1) - TimeSpan.FromMinutes(DateTime.UtcNow.Minute);
			var resetTime = TimeZone.CurrentTimeZone.ToLocalTime(resetTimeCalc);
			int hour = resetTime.Hour;
			int minutes = resetTime.Minute;
			string unit = "AM";

			// Twelve-hour display: 14 becomes 'PM 02', but 12 stays 'AM 12' and midnight shows 'AM
			// 00'.
			if(hour > 12)
			{
				hour-=12;
				unit = "PM";
			}

			resetTimeText.SetStringFormatArgs(string.Format("{0} {1:00}:{2:00}", unit, hour, minutes));

			this.Open();
		}
		#endregion

	}
}
