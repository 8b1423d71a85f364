/*
 * Drives the arena preparation screen. It turns messages about the player's record, the ranker
 * list, the rating ranges, tab states and the chosen deck into UI updates. It dispatches calls for
 * tab changes, deck selection, deck details, starting a duel and the penalty popup. InitMyInfo
 * stores the player's record in myInfo, which the record button and the rating-range handler read
 * later, so it must arrive before either is used. Awake also computes the next daily reset, starts
 * a once-a-second countdown to it and raises an input block that stays up until the tab index or
 * the initial deck arrives.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using Melvezo;
using DG.Tweening;
using DrasaBex;
using ClientMV;
using ClientMV.Data;
using ClientMV.DeckEditor;
using ClientMV.Protocol;
using ClientMV.Sound;
using ClientMV.UI.DeckEditor;
using ClientMV.UI.Modal;
using ClientMV.UI.Tab;
using UnityEngine;
using UnityEngine.UI;
using ClientMV.Localization;
using IxmeZa;
using EvtaRel;
using EvtaRel.Data;

namespace ClientMV.UI.ArenaPreparation
{
	public class ChallengeUIController : MVUIPartBehaviour
	{
		//===========================================================
		#region Types

		public class InitMyInfo : MessageBase
		{
			public string Tier { get; set; }

			public int Rank { get; set; }

			public int TotalUserCount { get; set; }

			public int Win { get; set; }

			public int TodayWin { get; set; }

			public int Lose { get; set; }

			public int Concede { get; set; }

			public int Score { get; set; }

			public Timestamp PenaltyResetTime { get; set; }
		}

		public class InitRankerList : MessageBase
		{
			public List<ChallengeUserInfo> Ranker { get; set; }

			/// <summary>
			/// Combined with the player's own index and the list size to decide where the ranker
			/// list starts scrolled.
			/// </summary>
			public bool IsNear { get; set; }

			public string UserName { get; set; } 

			/// <summary>
			/// Every ranker's userId must have a key here; the handler looks each one up with
			/// First, which throws when none matches.
			/// </summary>
			public Dictionary<long, UserCacheItem> UserCaches { get; set; }
		}

		public class InitRatingRangeList : MessageBase
		{

		}

		public class SetScrollToggleStatus : MessageBase
		{
			public int Index;

			public bool IsEnable;

			public bool MuteSound;
		}

		public class InitScrollToggleIndex: MessageBase
		{
			public int Index;
		}

		public class InitializeDeck : MessageBase
		{
			public EvtaRel.DeckInfo DeckInfo;
		}

		public class InitStartButton : MessageBase
		{
			public bool Interactable;
		}
		#endregion

		//===========================================================
		#region ========= Fields ==========
		[SceneObject( "./TabUI" )]
		private TabUI tabUI;

		[SceneObject( "./Top10_ScrollView" )]
		private GameObject top10Scroll;

		[SceneObject( "./RatingRange_ScrollView" )]
		private GameObject ratingScroll;

		[SceneObject( "./Button_DeckSelect/Text" )]
		private Text deckSelectButtonText;

		[SceneObject( "./Button_DeckSelect" )]
		private Button deckSelectButton;

		[SceneObject( "./Button_DeckDetailView")]
		private Button deckDetailViewButton;

		[SceneObject( "./Text_NoRecode" )]
		private GameObject noRecode;

		[SceneObject( "./Text_TodaysRecord" )]
		private TextTranslator todaysRecordText;

		[SceneObject( "./Button_ViewMyRecord" )]
		private Button viewRecordButton;

		[SceneObject( "./StartBattleButton" )]
		private Button startBattleButton;

		[SceneObject("./RatingRange_ScrollView/Text_ResetTime")]
		private Text resetTimeText;

		[SceneObject("./RatingRange_ScrollView/Text_RemainTime")]
		private Text remainTimeText;

		[SceneObject("./InputBlock")]
		private GameObject inputBlock;

		/// <summary>
		/// Last InitMyInfo message; null until one arrives.
		/// </summary>
		private InitMyInfo myInfo;

		/// <summary>
		/// Local time of the next 01:00 UTC reset. It is set once in Awake, and RemainTimeChore
		/// counts down to it.
		/// </summary>
		private DateTime resetDateTime;
		#endregion

		private Chore remainTimeChore;
		//===========================================================
		#region ======== MonoBehaviour =========
		protected override void Awake()
		{
			base.Awake();

			this.tabUI.onValueChange.AddListener
			(
				( int index ) =>
				{
					// Only forwards the index; this class switches lists when InitRankerList or
					// InitRatingRangeList arrives.
					new AdvancedArenaScene.RefreshCall { CurrentIndex = index }.Dispatch();
				}
			);

			this.deckSelectButton.onClick.AddListener
			(
				() =>
				{
					new ModalModule.OpenDeckSelectDropdownPopup
					{
						// The dropdown is placed from the button's screen position via the main
						// camera and sized by the button's RectTransform rect.
						startPosition = Camera.main.WorldToScreenPoint(this.deckSelectButton.transform.position),
						Rect = (this.deckSelectButton.transform as RectTransform).rect
					}.Dispatch();

					SoundModule.PlayUISound( UISound.Click, this.deckSelectButton.gameObject );
			
				}
			);

			this.deckDetailViewButton.onClick.AddListener(() =>
			{
				new ModalModule.OpenDeckDetailViewPopup().Dispatch();
					
				SoundModule.PlayUISound( UISound.Click, this.deckDetailViewButton.gameObject );
			});

			this.startBattleButton.onClick.AddListener( () =>
			{
				new ChallengeModule.StartDuelCall().Dispatch();
					
				SoundModule.PlayUISound( UISound.Click, this.startBattleButton.gameObject );
			} );

			this.viewRecordButton.onClick.AddListener(() =>
			{
				// Falls back to the last penalty entry when todayWin has no entry of its own, such
				// as a win count past the table's keys.
				var penaltyData = DB.AdvancedArenaDataRepository.GetAllPenaltyData().Last();
				var todayWin = this.myInfo.TodayWin;

				if( DB.AdvancedArenaDataRepository.ContainsPenaltyData( todayWin ) )
				{
					penaltyData = DB.AdvancedArenaDataRepository.GetPenaltyData( todayWin );
				}

				new ChallengePenaltyPopup.Show
				{
					Tier = this.myInfo.Tier,
					TodayWin = todayWin,
					PlayerLeaderHPPer = penaltyData.MyLeaderHp,
					OpponentAddDefaultResource = penaltyData.OpponentResource,
					OpponentAddCharacterStatPer = penaltyData.OpponentATKHP,
					WinningBonusPoint = penaltyData.WinningStreakBonus,
					PenaltyResetTime = this.myInfo.PenaltyResetTime,
				}.Dispatch();

				SoundModule.PlayUISound( UISound.Click, this.viewRecordButton.gameObject );
				
			});

			// Before 01:00 UTC this picks today's 01:00 UTC, otherwise tomorrow's. At 00:30 UTC it
			// adds 1 hour to midnight; at 13:00 UTC it adds 25. The local result keeps the zone
			// offset's minutes, e.g. :30 in a +05:30 zone.
			var resetTimeCalc = DateTime.UtcNow.Date.AddHours(DateTime.UtcNow.Hour < 1 ? 1 : 25);
			this.resetDateTime = TimeZone.CurrentTimeZone.ToLocalTime(resetTimeCalc);
			int resetHour = this.resetDateTime.Hour;
			int resetMinutes = this.resetDateTime.Minute;
			string unit = "AM";

			// Only hours above 12 are shifted, so 12 stays AM and 0 shows as 'AM 00'.
			if(resetHour > 12)
			{
				resetHour-=12;
				unit = "PM";
			}

			this.resetTimeText.CheckDefaultFont().text = string.Format("{0} {1:00}:{2:00}", unit, resetHour, resetMinutes);
			// The countdown runs until resetDateTime passes; OnDestroy cancels it.
			this.remainTimeChore = Chore.Create(RemainTimeChore);
			this.remainTimeChore.Execute();

			// Blocks input until InitScrollToggleIndex or InitializeDeck lifts it.
			this.inputBlock.SetActive( true );

			Debug.Log( "<UI> ----- Start ArenaPreparationUIController -----", this );
		}

		protected override void OnDestroy()
		{
			base.OnDestroy();

			this.remainTimeChore.Cancel();
		}
		#endregion

		//===========================================================
		#region ======== Event Handler =========
		[Handler]
		private void Handler( InitMyInfo msg )
		{
			this.myInfo = msg;

			// Players with Rank 0 or less get the first tier entry and the no-record text, and the
			// record button is disabled for them.
			var tierData = DB.AdvancedArenaDataRepository.GetAllTierData().First();

			var isJoin = msg.Rank > 0;

			if( isJoin )
			{
				tierData = DB.AdvancedArenaDataRepository.GetTierData( msg.Tier );
				this.noRecode.SetActive( false );
			}
			else
			{
				this.noRecode.SetActive( true ); 
			}
			
			// Args go in before ApplyTranslate, since the translated text is built from them.
			this.todaysRecordText.SetStringFormatArgs(msg.TodayWin);
			this.todaysRecordText.ApplyTranslate();
			this.viewRecordButton.interactable = msg.Rank > 0;

			// Forwards the record, with the tier name and icon resolved, to the MyInfo panel.
			new MyInfo.InitMyInfo
			{
				TierDisplayName = tierData.DisplayName,
				TierIcon = tierData.Icon,
				Rank = msg.Rank,
				Win = msg.Win,
				TotalUserCount = msg.TotalUserCount,
				Lose = msg.Lose,
				Concede = msg.Concede,
				Score = msg.Score,
			}.Dispatch();
		}

		[Handler]
		private void Handler( InitRankerList msg )
		{
			this.top10Scroll.SetActive( true );
			this.ratingScroll.SetActive( false );

			var result = new List<IScrollItemData>();

			// Resolves each ranker's tier and cached guild and title data into one list item. A
			// null title stays null instead of being converted.
			foreach( var ranker in msg.Ranker )
			{
				var tierData = DB.AdvancedArenaDataRepository.GetTierData( ranker.tier );
				var userCache = msg.UserCaches.First( x => x.Key == ranker.userId ).Value;

				result.Add(new RankerListItem.ItemData
				{
					Rank = ranker.rank,
					TierDisplayName = tierData.DisplayName,
					TierIcon = tierData.Icon,
					Name = ranker.userName,
					Level = ranker.userLevel,
					Win = ranker.win,
					Score = ranker.score,
					DeckInfo = ranker.deck,
					IsMyData = msg.UserName == ranker.userName,
					GuildName = userCache.guildName,
					GuildLevel = userCache.guildLevel,
					Title = userCache.title == null ? null : EnumImpl<TitleName>.FromRawValue(userCache.title)
				} );
			}

			// Starts at the player's own row only when IsNear is set, the name is found and there
			// are more than 8 rankers. With 10 rankers and the player at index 6 it starts at 6;
			// with 8 rankers it starts at 0.
			var myIndex = msg.Ranker.FindIndex(data => msg.UserName == data.userName);
			var selectedIndex = 0;

			if(msg.IsNear && myIndex >=0 && msg.Ranker.Count > 8)
			{
				selectedIndex = myIndex;
			}
			
			new RankerList.SetList { List = result, startIndex = selectedIndex }.Dispatch();
		}

		[Handler]
		private void Hander( InitRatingRangeList msg )
		{
			// Reads myInfo, so InitMyInfo must already have been handled.
			new RatingRangeList.SetMyTier { Tier = this.myInfo.Tier }.Dispatch();

			this.top10Scroll.SetActive( false );
			this.ratingScroll.SetActive( true );
		}

		[Handler]
		private void Handler(SetScrollToggleStatus msg)
		{
			this.tabUI.SetInteractable(msg.Index, msg.IsEnable);
		}

		[Handler]
		private void Handler(InitScrollToggleIndex msg)
		{
			// Selecting the tab here also ends the input block set in Awake.
			this.tabUI.SetIndex(msg.Index, true);
			this.inputBlock.SetActive( false );
		}

		[Handler]
		private void Handler(InitStartButton msg)
		{
			this.startBattleButton.interactable = msg.Interactable;
		}

		[Handler]
		private void Handler( InitializeDeck msg )
		{
			// The first deck ends the input block. Later changes come through
			// DeckModule.UpdateCurrentDeck and leave the block alone.
			this.SelectDeck( msg.DeckInfo );
			this.inputBlock.SetActive( false );
		}

		[Handler]
		private void Handler(DeckModule.UpdateCurrentDeck msg)
		{
			this.SelectDeck( msg.DeckInfo );
		}
		#endregion

		//============================================================


		private void SelectDeck( EvtaRel.DeckInfo deckInfo )
		{
			// Updates the button label, then hands the leader card to DeckLeader and the cards to
			// DeckCardList through their messages. The leader name sent is the card's
			// currentAliasKey.
			deckSelectButtonText.text	= deckInfo.GetDisplayName();

			var leaderCardData			= DB.CardDataRepository.GetCardData( deckInfo.LeaderCard );

			new DeckLeader.InitDeckLeader
			{
				LeaderName				= leaderCardData.currentAliasKey,
				LeaderCardData			= leaderCardData
			}.Dispatch();

			new DeckCardList.InitDeckCardList
			{
				CardInfos				= deckInfo.Cards
			}.Dispatch();
		}

		private void PlayLeaderVoice( string leaderName )
		{
			// Nothing plays when the pool yields no voice for this leader.
			var selectedVoice = VoiceHelper.SelectFromVoicePool( leaderName );

			if( selectedVoice != null )
			{
				// 이걸로 들어오는 타이밍은 텀이 길을 테니 자원 뛰우는 로직을 거치지 않고 바로 플레이해준다.
				VoiceHelper.PlayVoiceAnywhere( selectedVoice.LeaderName, selectedVoice.VoiceType, selectedVoice.VoiceIndex );
			}
		}

		

		IEnumerator RemainTimeChore()
		{
			// Uses local time, matching the local conversion of resetDateTime in Awake.
			var nowDateTimes = DateTime.Now;

			while(this.resetDateTime > nowDateTimes)
			{
				nowDateTimes = DateTime.Now;
				var remains = this.resetDateTime - nowDateTimes;
				// Drops the fraction so ToString prints whole seconds: 3 h 4 min 5.7 s becomes
				// '03:04:05'.
				remains = TimeSpan.FromSeconds( Math.Floor( remains.TotalSeconds ) );
				this.remainTimeText.CheckDefaultFont().text = remains.ToString();

				// Refreshes once a second. Once the reset time passes, the loop ends and the last
				// shown value stays.
				yield return WaitFor.Seconds( 1f );
			}
		}
	}
}
