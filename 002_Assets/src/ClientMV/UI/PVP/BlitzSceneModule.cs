/*
 * Blitz mode screen. On registration it picks the player's tier from the last season record and
 * fills the reward group and the deck standby UI. It then branches on whether Blitz is in
 * competition-arena mode, which decides the history entry, the profile panel style and the async
 * server data loaded to fill either the arena ranking UI or the tier UI. Message handlers serve
 * paging of top rankings, mark cards as Blitz mode, open the Blitz deck editor and start duels.
 * Starting a duel first routes the player to fixed stages based on story progress, then blocks
 * outside a running arena season, and uses a flag so matchmaking is not started twice.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using ClientMV.Data;
using ClientMV.DeckEditor;
using ClientMV.DuelScene;
using ClientMV.Protocol;
using ClientMV.UI.Rank;
using ClientMV.UI.RankingArena;
using EvtaRel;
using EvtaRel.Duel;
using Melvezo;
using SELRINOR.Network;
using DrasaBex;
using UnityEngine;

namespace ClientMV.UI.PVP
{
	using static ClientMV.Data.DB;
	using DeckType = ClientMV.DeckEditor.DeckType;
	using BlitzArenaData = ClientMV.Data.BlitzArenaData;
	using DuelType = EvtaRel.Duel.DuelType;
	public class BlitzSceneModule : Module
	{
		[Injection]
		BlitzDuelRankingManagerModule pvpManagerModule = null;

		[Injection]
		BlitzArenaModule blitzArenaModule = null;

		[Injection]
		DeckModule deckModule = null;

		[Injection]
		ServerDataModule serverDataModule = null;

		/// <summary>
		/// True from the Initiate call until its completion callback runs, so repeated StartDuel
		/// messages do nothing meanwhile.
		/// </summary>
		bool isStartRanking = false;

		public override void OnRegistered()
		{
			SeasonRecordRow myRankPvpData = pvpManagerModule.GetLastSeasonData();
			// With no season record, tier entry 0 is used. This tier is also read later inside the
			// ReadSeasonInfo callback.
			PVPTierData myTierData = myRankPvpData == null ? BlitzPVPTierDataRepository.Find(0) : BlitzPVPTierDataRepository.Find(myRankPvpData.tier);

			VictoryRewardGroup.Initialize rewardInitialize = new VictoryRewardGroup.Initialize();
			rewardInitialize.RewardData = RewardDataRepository.GetRewardData(myTierData.WinRewardName);
			rewardInitialize.Dispatch();

			// 디폴트 덱을 가져옵니다.
			deckModule.InitCurrentDeck(DeckType.Default);

			// The standby UI gets the Blitz deck, checked against Blitz rules, with its select
			// button off.
			DeckInfo deckInfo = deckModule.GetDeckInfo(DeckType.Blitz);
			RankStandByUI.InitializeDeck rankStandbyInitialize = new RankStandByUI.InitializeDeck();
			rankStandbyInitialize.UseSelectButton = false;
			rankStandbyInitialize.IsValidDeck = DeckValidHelper.IsValid(deckInfo.Cards, DeckType.Blitz);
			rankStandbyInitialize.DeckType = DeckType.Blitz;
			rankStandbyInitialize.DeckInfo = deckInfo;
			rankStandbyInitialize.Dispatch();

			// Arena mode shows rank-based rankings; otherwise the trophy-based tier screen is
			// shown.
			if (blitzArenaModule.IsCompetitionArena())
			{
				UIHistoryModule.PushHistory pushHistory = new UIHistoryModule.PushHistory();
				pushHistory.Name = "RankingBlitz";
				pushHistory.NameKey = "Text/UIHistory/UIHistoryData/Name/RankingBlitz";
				pushHistory.OnBack = delegate ()
				{
					new MVStateModule.SwitchToState(MVStateModule.State.MainMenu).Dispatch();
				};
				pushHistory.Dispatch();

				UserProfile.ChangePanelState rankingPanelState = new UserProfile.ChangePanelState();
				rankingPanelState.State = UserProfile.PanelState.NoShadow;
				rankingPanelState.Dispatch();
				blitzArenaModule.InitRankingArenaInfo(delegate (BlitzArena_ReadSeasonInfo.Ret season, BlitzArena_ReadRanking.Ret rank, int score)
				{
					// Each nearby ranker is paired with its userCaches entry by userId.
					List<ArenaScrollData> myRankList = rank.nearbyRankers.Select(x => ArenaScrollData.CreateBlitzScrollData(x, rank.userCaches[x.userId])).ToList();
					// If the player is not in the nearby list, the rank becomes 0, the tier data
					// null and the tier name empty, so no reward row is marked as current.
					ArenaScrollData myRank = myRankList.Find(data => data.IsMyRank);
					BlitzArenaData myArenaData = myRank == null ? null : BlitzArenaDataRepository.Find(myRank.TierName);
					string myTierName = myArenaData == null ? string.Empty : myArenaData.Name;

					RankingArenaUI.Initialize rankingArenaInit = new RankingArenaUI.Initialize();
					rankingArenaInit.MyScore = score;
					rankingArenaInit.MyRank = myRank == null ? 0 : myRank.Rank;
					rankingArenaInit.MyTierData = myArenaData;
					// The last season's end time is used when set; otherwise the schedule's end
					// time is used.
					rankingArenaInit.EndTime = season.lastSeason.endTime == null ? season.schedule.endTime : season.lastSeason.endTime.Value;
					rankingArenaInit.MyRankList = myRankList;
					rankingArenaInit.Top100RankList = rank.topRankers.Select(x => ArenaScrollData.CreateBlitzScrollData(x, rank.userCaches[x.userId])).ToList();
					// Every arena tier becomes a reward row, flagged when its name equals the
					// player's tier name.
					rankingArenaInit.RewardDataList = BlitzArenaDataRepository.GetAllValues().Select(x => new RankingArenaRewardData(x, x.Name == myTierName)).ToList();
					rankingArenaInit.Dispatch();
				});
			}
			else
			{
				UIHistoryModule.PushHistory pushHistory = new UIHistoryModule.PushHistory();
				pushHistory.Name = "Blitz";
				pushHistory.NameKey = "Text/UIHistory/UIHistoryData/Name/SlotPVP";
				pushHistory.OnBack = delegate ()
				{
					new MVStateModule.SwitchToState(MVStateModule.State.MainMenu).Dispatch();
				};
				pushHistory.Dispatch();

				UserProfile.ChangePanelState rankingPanelState = new UserProfile.ChangePanelState();
				rankingPanelState.State = UserProfile.PanelState.DefaultFrame;
				rankingPanelState.Dispatch();

				blitzArenaModule.ReadSeasonInfo(delegate (BlitzArena_ReadSeasonInfo.Ret result)
				{
					RankPVPUI.Initialize rankStandbyUIInit = new RankPVPUI.Initialize();
					rankStandbyUIInit.TierName = myTierData.Name;
					rankStandbyUIInit.TierIndex = myTierData.Index;
					rankStandbyUIInit.TierNameKey = myTierData.DisplayNameKey;
					rankStandbyUIInit.BackgroundImage = myTierData.Image;
					// No season record shows 0 trophies out of the tier's maximum.
					rankStandbyUIInit.CurrentTrophyCount = myRankPvpData == null ? 0 : myRankPvpData.tierScore;
					rankStandbyUIInit.MaxTrophyCount = myTierData.Trophy;
					rankStandbyUIInit.IsBlitz = true;
					// The flag comes from the repository's last tier entry, not from the player's
					// tier.
					rankStandbyUIInit.IsCompostiveArena = BlitzPVPTierDataRepository.Last().IsCompetitiveArena;
					rankStandbyUIInit.Dispatch();
				});
			}

			// Dispatched in both branches on every registration.
			Melvezo.ToyModule.CreateTapjoyPlacement tapjoy = new Melvezo.ToyModule.CreateTapjoyPlacement();
			tapjoy.placementID = "EnterBlitz";
			tapjoy.Dispatch();
		}

		[RequestHandler]
		private void Handler(RankingArenaUI.RequestTop100List msg)
		{
			// LastRank selects the next page. The reply is sent only inside the callback, so the
			// requester waits for the server.
			blitzArenaModule.ReadTopRanking(msg.LastRank, delegate (BlitzArena_ReadTopRanking.Ret rankResult)
			{
				msg.Top100List = rankResult.result.Select(x => ArenaScrollData.CreateBlitzScrollData(x, rankResult.userCaches[x.userId])).ToList();
				msg.Reply();
			});
		}

		[Handler]
		private bool Handler(CardView.IsBlitzMode msg)
		{
			return true;
		}

		[Handler]
		private void Handler(RankStandByUI.GoDeckEditor msg)
		{
			new MVStateModule.SwitchToContentsDeckEditor() { DeckType = DeckType.Blitz }.Dispatch();
		}

		[Handler]
		void Handler(RankStandByUI.StartDuel msg)
		{
			StartRankDuel();
		}

		void StartRankDuel()
		{
			// Query reports whether any Blitz PVE stage on Normal was finished; LastID is the
			// highest finished one.
			StoryHistoryModule.GetMaxFinishedQuery storyClearState = new StoryHistoryModule.GetMaxFinishedQuery(DuelType.BlitzPVE, StageDifficulty.Normal);

			if (storyClearState.Query())
			{
				// Example: with LastID 700001, stage 700002 is loaded and ranking is skipped. With
				// LastID 700002 or higher, control falls through to ranking.
				if (storyClearState.LastID < 700002)
				{
					BlitzModeStageData tutorialArcaloid = BlitzModeDataRepository.GetStageData(700002);
					DuelFactory.CreateDuel(tutorialArcaloid);
					return;
				}
			}
			else
			{
				// With nothing finished, stage 700001 is loaded instead of a ranked match.
				BlitzModeStageData tutorialArcaloid = BlitzModeDataRepository.GetStageData(700001);
				DuelFactory.CreateDuel(tutorialArcaloid);
				return;
			}

			// In arena mode, nothing starts while IsRunningSeason(true) is false.
			if (blitzArenaModule.IsCompetitionArena() && !blitzArenaModule.IsRunningSeason(true))
			{
				return;
			}

			if (!isStartRanking)
			{
				// The Blitz deck is stored on the deck module and saved as the recent BlitzPVP
				// deck before matchmaking starts.
				deckModule.ScriptedDeckInfo = deckModule.GetDeckInfo(DeckType.Blitz);
				RecentDeckHandler.SaveCurrentDuel(deckModule.ScriptedDeckInfo, DuelType.BlitzPVP);
				pvpManagerModule.Initiate(delegate ()
				{
					isStartRanking = false;
				});
				isStartRanking = true;
			}
		}
	}
}
