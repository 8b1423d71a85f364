/*
 * Sets up the ranked standby screen when registered. It looks up the tier from last-season data to
 * show win rewards and loads the default deck into the standby UI. It then branches on whether the
 * competition arena is active. The arena path fills RankingArenaUI from fetched rankings;
 * otherwise the tier UI is filled once season info has been read. Handlers serve further
 * top-ranking requests and start a ranked duel, saving the deck as the recent deck.
 */
using System.Linq;
using System;
using Melvezo;
using static ClientMV.MVStateModule;
using ClientMV.UI;
using ClientMV.UI.Rank;
using ClientMV.Data;
using DrasaBex;
using ClientMV.UI.Modal;
using SELRINOR.Network;
using ClientMV.Protocol;
using ClientMV.UI.RankingArena;

namespace ClientMV.UI.PVP
{
	using static ClientMV.Data.DB;
	internal class RankStandbySceneModule : Module
	{
		[Injection]
		DuelRankingManagerModule pvpManagerModule;
		[Injection]
		RankingArenaModule rankingArenaModule;
		[Injection]
		private DeckModule deckModule;
		[Injection]
		private ServerDataModule serverDataModule;

		/// <summary>
		/// True from the Initiate call until its completion callback, so repeated StartDuel
		/// messages in between are ignored.
		/// </summary>
		bool isStartRanking;


		public override void OnRegistered()
		{
			var myRankPvpData = this.pvpManagerModule.GetLastSeasonData();

            // 1. 보상 표시, 층수 인식에 필요한 티어 데이터 가져옴
            var myTierData = (myRankPvpData != null) ?
                DuelPVPTierDataRepository.Find(myRankPvpData.tier) :
                DuelPVPTierDataRepository.Find(0);

			new VictoryRewardGroup.Initialize()
			{
				RewardData = RewardDataRepository.GetRewardData(myTierData.WinRewardName)
			}.Dispatch();

            // 2. 메인 UI 초기화
            this.deckModule.InitCurrentDeck(ClientMV.DeckEditor.DeckType.Default);
            var deckInfo = this.deckModule.CurrentDeckInfo;

            new ClientMV.UI.Rank.RankStandByUI.InitializeDeck()
            {
                UseSelectButton = true,
                IsValidDeck = DeckValidHelper.IsValid(deckInfo.Cards, ClientMV.DeckEditor.DeckType.Default),
                DeckType = ClientMV.DeckEditor.DeckType.Default,
                DeckInfo = deckInfo
            }.Dispatch();
            
		if (rankingArenaModule.IsCompetitionArena())
		    {
		        new UIHistoryModule.PushHistory()
		        {
		            Name = nameof(RankingArena),
		            NameKey = "Text/UIHistory/UIHistoryData/Name/RankingArena",
		            OnBack = ()=> { new MVStateModule.SwitchToState(State.MainMenu).Dispatch(); }
		        }.Dispatch();
		    
		        new UserProfile.ChangePanelState(){State = UserProfile.PanelState.NoShadow}.Dispatch();

		    rankingArenaModule.InitRankingArenaInfo((season, rank, score) =>
		    {
		        {
		            // Each ranker's row is built with the user cache entry that has the same
		            // userId.
		            var list = rank.nearbyRankers
		                .Select((x) => ArenaScrollData.CreateRankingArenaScrollData(x, rank.userCaches[x.userId]))
		                .ToList();
		            var myData = list.Find(data => data.IsMyRank);
		            // If the player is not among the nearby rankers, the tier data is null, MyRank
		            // is 0, and only a reward tier whose Name is empty could be marked as the
		            // player's.
		            var myArenaTierData = myData == null
		                ? null
		                : CompetitiveArenaDataRepository.Find(myData.TierName);

                    string myTierName = myArenaTierData?.Name ?? string.Empty;
                    // EndTime prefers the last season's end time and falls back to the scheduled
                    // end.
                    new ClientMV.UI.RankingArena.RankingArenaUI.Initialize()
                    {
                        MyScore = score,
                        MyRank = myData?.Rank ?? 0,
                        MyTierData = myArenaTierData,
                        EndTime = season.lastSeason.endTime ?? season.schedule.endTime,
                        MyRankList = list,
                        Top100RankList = rank.topRankers.Select((x) => ArenaScrollData.CreateRankingArenaScrollData(x, rank.userCaches[x.userId])).ToList() ,
                        RewardDataList = CompetitiveArenaDataRepository.GetAllValues().Select((x) => new RankingArenaRewardData(x,x.Name == myTierName)).ToList()
                        
                    }.Dispatch();
                }
		    });
		        
		    
		    }
		    else
		    {
		        new UIHistoryModule.PushHistory()
		        {
		            Name = nameof(ClientMV.UI.Rank),
		            NameKey = "Text/UIHistory/UIHistoryData/Name/Rank",
		            OnBack = ()=> { new MVStateModule.SwitchToState(State.MainMenu).Dispatch(); }
		        }.Dispatch();

                new UserProfile.ChangePanelState(){State = UserProfile.PanelState.DefaultFrame}.Dispatch();
                
		        // The result is not used; the callback only delays the tier UI until season info
		        // has been read.
		        rankingArenaModule.ReadSeasonInfo((result) =>
		        {
		            // The arena flag comes from the last tier entry in the repository, not from
		            // the player's tier.
		            new ClientMV.UI.Rank.RankPVPUI.Initialize()
		            {
		                TierName = myTierData.Name,
		                TierIndex = myTierData.Index,
		                TierNameKey = myTierData.DisplayNameKey,
		                BackgroundImage = myTierData.Image,
		                CurrentTrophyCount = myRankPvpData?.tierScore ?? 0,
		                MaxTrophyCount = myTierData.Trophy,
		                IsBlitz = false,
		                IsCompostiveArena = DuelPVPTierDataRepository.Last().IsCompetitiveArena,
                    }.Dispatch();
		        });
		    }
		}

		[RequestHandler]
		void Handler(RankingArenaUI.RequestTop100List msg)
		{
			// The reply is sent only inside the callback, so the requester waits until the ranking
			// read returns; LastRank is passed through to choose where the list starts.
			rankingArenaModule.ReadTopRanking(msg.LastRank, (rankResult) =>
			{
				msg.Top100List = rankResult.result.Select((x) => 
				    ArenaScrollData.CreateRankingArenaScrollData(x, rankResult.userCaches[x.userId]))
				    .ToList();
				msg.Reply();
			});
		}

		[Handler]
		void Handler(ClientMV.UI.Rank.RankStandByUI.StartDuel msg)
		{
			this.StartRankDuel();
		}

		private void StartRankDuel()
		{
			// During a competition arena with no running season, the start request is ignored
			// silently.
			if(rankingArenaModule.IsCompetitionArena() && !rankingArenaModule.IsRunningSeason())
			{
				return;
			}
			// Before the duel starts, the current deck becomes the scripted deck and is saved as
			// the recent deck for RankingPVP, so it can be reloaded by that duel type.
			if(!this.isStartRanking)
			{
				// 덱 정보 세팅
				deckModule.ScriptedDeckInfo = deckModule.CurrentDeckInfo;

				// 최근 덱 저장
				RecentDeckHandler.SaveCurrentDuel(this.deckModule.ScriptedDeckInfo, EvtaRel.Duel.DuelType.RankingPVP);

				// 랭크 전 시작
				this.pvpManagerModule.Initiate(() => this.isStartRanking = false);

				// Set after Initiate returns; the callback passed to Initiate clears it.
				this.isStartRanking = true;
			}
		}
	}
}
