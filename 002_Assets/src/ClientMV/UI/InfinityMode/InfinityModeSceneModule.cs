/*
 * Drives the Infinity mode scene. On registration it loads progress, prepares the default deck,
 * collects pending Infinity rewards, and initialises the scene UI, title bar and profile panel. It
 * also requests the ranking that later fills both ranking lists. A start request begins the first
 * stage directly when no Infinity info exists yet. Otherwise it resets the run when a ticket is
 * held, or opens a gem purchase popup when none are left, and a completed purchase also resets and
 * starts. isStarted keeps a duel from being created twice per registration.
 */
using System.Linq;
using ClientMV.Data;
using ClientMV.DeckEditor;
using DeckType = ClientMV.DeckEditor.DeckType;
using ClientMV.DuelScene;
using ClientMV.Protocol;
using ClientMV.UI.Modal;
using EvtaRel;
using Melvezo;
using SELRINOR.Network;

namespace ClientMV.UI.InfinityMode
{
	class InfinityModeSceneModule : Module
	{
		[Injection]
		private DeckModule deckModule;

		[Injection]
		private StoryModule storyModule;

		[Injection]
		private MailModule mailModule;

		private bool isStarted;
		
		// constructors

		public InfinityModeSceneModule()
		{
		}

		// public methods

		public override void OnRegistered()
		{
			// 초기화
			DB.InfinityModeDataRepository.LoadProgress();
			deckModule.InitCurrentDeck(DeckType.Default);
			
			// 무한의 탑 보상
			mailModule.PopInfinityRewards();

			// UI 초기화
			new InfinityModeSceneUI.InitializeDeck
			{
				UseSelectButton = true,
				DeckInfo = deckModule.CurrentDeckInfo,
				TicketCount= GetTicketCount()
			}.Dispatch();

			// 타이틀바 설정
			new UIHistoryModule.PushHistory
			{
				Name = "Infinity",
				NameKey = "Text/UIHistory/UIHistoryData/Name/Infinity",
				OnBack = () => new MVStateModule.SwitchToState(MVStateModule.State.MainMenu).Dispatch()
			}.Dispatch();

			new UserProfile.ChangePanelState
			{
				State = UserProfile.PanelState.NoShadow
			}.Dispatch();

			// 무한의 탑 랭킹 초기화
			storyModule.ReadInfinityRanking(InitInfinityModeRanking);

			// Cleared on each registration so a new visit to the scene can start a duel again.
			isStarted = false;
		}

		private void InitInfinityModeRanking(Stage_ReadInfinityRanking.Ret rank)
		{
			new InfinityModeSceneUI.InitializeRank
			{
				MyRankData = rank.myInfo
			}.Dispatch();

			new InfinityModeRankingUI.Initialize
			{
				// Each ranker is paired with its userCaches entry by userId, for both the nearby
				// and the top lists.
				MyRankList = rank.nearbyRankers.Select(x => new InfinityModeRankingScrollData(x, rank.userCaches[x.userId])).ToList(),
				Top100RankList = rank.topRankers.Select(x => new InfinityModeRankingScrollData(x, rank.userCaches[x.userId])).ToList(),
			}.Dispatch();
		}
		
		// 현재 무한의탑 도전중이면 false
		private bool IsIntroPlay()
		{
			var data = storyModule.GetInfinityModeInfo();
			
			// No stored Infinity info means the mode was never entered, so the first start needs
			// no reset.
			if (data == null)
			{
				// 한번도 진입한적 없음
				return true;
			}
			return false;
		}
		
		private void StartInfinityDuel()
		{
			// 이중 클릭 방지
			if (isStarted)
			{
				return;
			}
			// Set before the duel is created, so any later call returns early until the next
			// registration.
			isStarted = true;
			
			var pref = GameSystem.FindModule<PlayerPrefsModule>();
			
			if (pref != null)
			{
				// Skipped when no preferences module is found.
				pref.SaveBoolIfChanged("Infinity_Skip_Popup", false);
			}
	    
			// 첫번째 스테이지 생성
			var firstStage = GetFirstStageData();
			DuelFactory.CreateDuel(firstStage);
		}

		private InfinityStageData GetFirstStageData()
		{
			return DB.InfinityModeDataRepository.GetFirstStageData(InfinityModeDataRepository.NORMAL_CHAPTER);
		}
		
		// 리셋
		private void RestartUsingTicket()
		{
			var stageData = GetFirstStageData();
			// Read from the InfinityEntranceTicket balance through a money query.
			var ticketCount = GetTicketCount();
			
			// 일반모드 티켓
			if (ticketCount > 0)
			{
				// 리셋후 시작
				storyModule.ResetInfinityMode(StartInfinityDuel);				
			}
			else
			{
				// 재화 구입 팝업
				new ModalModule.OpenStageTicketPurchasePopup
				{
					// The popup is priced in gems using the InfinityEntranceTicketPrice constant.
					StageID = stageData.ID,
					MoneyType = MoneyType.Gem,
					Price = DB.CommonConstants["InfinityEntranceTicketPrice"]
				}.Dispatch();
			}
		}

		private int GetTicketCount()
		{
			var msg = new MoneyModule.GetMoneyQuery(MoneyType.InfinityEntranceTicket.RawValue);
			msg.Query();
			int count = msg.Money;
			
			return count;
		}
		
		// handlers

		[Handler]
		private void Handler(InfinityModeSceneUI.StartDuel msg)
		{
			// 인트로 플레이인경우 바로 시작 (로컬 체크임)
			if (IsIntroPlay())
			{
				StartInfinityDuel();
			}
			else
			{
				RestartUsingTicket();
			}
		}

		[Handler]
		private void Handler(StageTicketPurchasePopup.PuhrchaseTicket msg)
		{
			// A finished ticket purchase resets progress and then starts the first stage, just as
			// a start with tickets does.
			storyModule.ResetInfinityMode(StartInfinityDuel);				
		}
	}
}
