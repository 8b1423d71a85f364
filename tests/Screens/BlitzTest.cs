using System;
using System.Collections.Generic;
using System.Linq;
using ClientMV;
using ClientMV.Data;
using ClientMV.Protocol;
using ClientMV.UI;
using ClientMV.UI.Modal;
using ClientMV.UI.Rank;
using ClientMV.UI.RankingArena;
using EvtaRel;
using EvtaRel.Data;
using EvtaRel.Duel;
using EvtaRel.Duel.AI;
using GameServer;
using IxmeZa;
using Melvezo;
using Newtonsoft.Json.Linq;
using SELRINOR.Network;
using Tests.Network;
using Xunit;
using Assert = Xunit.Assert;
using DeckType = ClientMV.DeckEditor.DeckType;
using DuelType = EvtaRel.Duel.DuelType;
using Leader = EvtaRel.Duel.Leader;

namespace Tests.Screens
{
	// The blitz screen (BlitzSceneModule, registered by name as the blitz scene's ModuleSetup does) with its arena
	// (BlitzArenaModule) and rank manager (BlitzDuelRankingManagerModule) on the game-server stand-in.
	[Collection("Engine")]
	public class BlitzTest
	{
		private class Listener : Module
		{
			/// <summary>
			/// SwitchToPvP is stored here too, so Started holds whichever duel switch came last.
			/// </summary>
			public MVStateModule.SwitchToDuel Started;
			public RankingArenaUI.Initialize Ranked;
			public ModalModule.OpenRankingBlitzRewardsPopup Rewarded;

			[Handler]
			private void On(MVStateModule.SwitchToDuel msg)
			{
				Started = msg;
			}

			[Handler]
			private void On(MVStateModule.SwitchToPvP msg)
			{
				Started = msg;
			}

			[Handler]
			private void On(RankingArenaUI.Initialize msg)
			{
				Ranked = msg;
			}

			[Handler]
			private void On(ModalModule.OpenRankingBlitzRewardsPopup msg)
			{
				Rewarded = msg;
			}
		}

		// the data tables the game builds at its start (AssetBundleModule)
		public BlitzTest()
		{
			// The data tables are read from the test output directory.
			BundleResources.LocalPath = AppDomain.CurrentDomain.BaseDirectory;
			DB.PreAssetBundleInit();
			DB.PostAssetBundleInit();
		}

		// The blitz deck editor's save (DeckModule.SubmitDeckList, BlitzArena.WriteDeck), then the blitz screen's start
		// (RankStandByUI.StartDuel -> BlitzDuelRankingManagerModule.Initiate): past the blitz tutorial and with no blitz
		// record, the player is of the first tier, whose blitz duel is the server's AI match (BlitzPVP.StartAI) with the
		// blitz deck written.
		[Fact]
		public void TheWrittenBlitzDeckPlaysTheServersAIMatch()
		{
			var opponentDeck = new DeckInfo("Loki", "LokiLaufeyson", Enumerable.Repeat(new CardInfo("LokiLaufeyson", 2), 10).ToList());
			var anyDeck = new DeckInfo("Deck 1", "PlayerMale01", Enumerable.Repeat(new CardInfo("SpiderManPeterParker", 1), 10).ToList());
			// This parameter is serialized as the server's stored AI match. Its player deck
			// (anyDeck, level 1 cards) is not what the assertions expect, so the duel must take
			// the written blitz deck.
			var parameter = new DuelParameter(DuelType.BlitzServerPVE, PlayerNo.Player1,
				new[] { new Leader("PlayerMale01", 1000, false), new Leader("LokiLaufeyson", 1000, false) },
				new[] { 1000, 1000 }, new[] { 1000, 1000 }, new[] { 3, 1 }, new[] { anyDeck, opponentDeck },
				new[] { AIMode.Disable, AIMode.AIPractice }, new[] { new AIScore(), new AIScore() },
				0, new[] { 1, 1 }, 0, new List<int> { 60 }, false);
			var duel = new BlitzDuel(parameter, DB.CardDataRepository, DB.BlitzTriggerDataRepository, DB.SynergyDataRepository,
				new CardLevelEnhanceTable(DB.CardLevelEnhanceDataRepository.EnhanceTable), new TurnByCosmicFragmentTable(DB.CosmicFragmentDropRatioDataRepository.Table), new BattleConfigData(), null);
			var user = new UserState(1, "alice", 3);
			user.AddCard("SpiderManPeterParker", 4);
			user.AddCard("ThorJaneFoster", 2);
			user.AddDeck("Deck 1", "PlayerMale01", anyDeck.Cards.Select(c => c.CardName).ToList());
			long now = DateTimeOffset.UtcNow.ToUnixTimeSeconds();
			// The blitz stage record at 700002 puts the player past the tutorial.
			user.Document.Add(UserState.StageTypeId, "blitz", null, "700002", "700002", now, now, "700002");
			user.AddBlitzAIMatch(new JObject { ["userId"] = 0, ["userName"] = "AI", ["userLevel"] = 1, ["deckInfo"] = JObject.FromObject(opponentDeck) }, duel.Serialize());
			var data = new ServerDataModule();
			var listener = new Listener();
			using (var net = new Connected(user, data, new PlayerPrefsModule(), new CardModule(), new DeckModule(), new StoryHistoryModule(),
				new BlitzArenaModule(), new BlitzDuelRankingManagerModule(), listener))
			{
				net.PumpUntil(() => data.User != null);
				bool written = false;
				// The null slot and the PlayerMale01 leader of the stored deck are both absent
				// from the asserted deck. Only the two named cards, in this order, with this
				// leader, are expected.
				DeckModule.GetInstance().SubmitDeckList(DeckType.Blitz, new List<string> { "ThorJaneFoster", "SpiderManPeterParker", null },
					LeaderName.FromRawValue("PlayerFemale01"), () => written = true);
				net.PumpUntil(() => written);
				OpenBlitzScreen();
				new RankStandByUI.StartDuel().Dispatch();
				net.PumpUntil(() => listener.Started != null);
			}

			Assert.Equal(DuelType.BlitzServerPVE, listener.Started.Duel.DuelType);
			DeckInfo mine = listener.Started.DuelParameter.GetDeckInfo(PlayerNo.Player1);
			Assert.Equal("PlayerFemale01", mine.LeaderCard);
			// Levels 2 and 4 come from the user's cards, not from the level 1 cards of either deck
			// built above.
			Assert.Equal(new[] { "ThorJaneFoster:2", "SpiderManPeterParker:4" }, mine.Cards.Select(c => c.CardName + ":" + c.Level));
		}
	

		// The blitz scene's ModuleSetup registers BlitzSceneModule by name. No default deck of the shipped cards is valid
		// (none is a character of cost 0): the screen puts back the last valid one the client kept in its settings.
		private static void OpenBlitzScreen()
		{
			var prefs = GameSystem.FindModule<PlayerPrefsModule>();
			prefs.SetStringWithoutSave(DeckModule.VALID_DECK_CARDLIST_KEY, "[\"SpiderManPeterParker\"]");
			prefs.SetStringWithoutSave(DeckModule.VALID_DECK_LEADER_KEY, "PlayerMale01");
			// The screen reads the kept deck on registration, so the two settings must be set
			// before this call.
			Assert.True(GameSystem.DynamicRegisterModule("BlitzSceneModule"));
		}

		// A player of a competitive blitz tier: the home menu has read the blitz season (BlitzArenaModule.InitBlitzArenaState),
		// and the blitz screen shows the season's ranking of the blitz records, the player's rank, score and arena tier.
		[Fact]
		public void TheCompetitiveBlitzScreenRanksThePlayersBlitzRecord()
		{
			long now = DateTimeOffset.UtcNow.ToUnixTimeSeconds();
			var world = new World();
			world.SetRankingSeason(1, "Running", now - 3600, now + 3600);
			var alice = new UserState(1, "alice", 5, world);
			alice.AddCard("SpiderManPeterParker", 1);
			alice.AddDeck("Deck 1", "PlayerMale01", new List<string> { "SpiderManPeterParker" });
			// Blitz scores are bob 1200, carol 700 and alice 300, so alice is third.
			alice.AddSeasonRecord("blitzPVP", "BlitzArena_Bronze", 300, 3, 1);
			// At 1500 this record would put alice first if it were ranked with the blitz records.
			alice.AddSeasonRecord("rankingPVP", "Hero", 1500, 9, 1); // the ranking arena's record ranks apart
			new UserState(2, "bob", 5, world).AddSeasonRecord("blitzPVP", "BlitzArena_Silver", 1200, 20, 4);
			new UserState(3, "carol", 5, world).AddSeasonRecord("blitzPVP", "BlitzArena_Bronze", 700, 9, 2);
			var data = new ServerDataModule();
			var arena = new BlitzArenaModule();
			var listener = new Listener();
			using (var net = new Connected(alice, data, new PlayerPrefsModule(), new CardModule(), new DeckModule(), arena, new BlitzDuelRankingManagerModule(), listener))
			{
				net.PumpUntil(() => data.User != null);
				bool read = false;
				// The callback keeps read false until a valid season arrives, so the screen opens
				// only with the season already known.
				arena.InitBlitzArenaState((season, reward) => read = season.Valid);
				net.PumpUntil(() => read);
				OpenBlitzScreen();
				net.PumpUntil(() => listener.Ranked != null);
			}

			RankingArenaUI.Initialize ranked = listener.Ranked;
			Assert.Equal(new[] { "bob", "carol", "alice" }, ranked.Top100RankList.Select(r => r.UserName));
			Assert.Equal(new object[] { 3, 300, "BlitzArena_Bronze" }, new object[] { ranked.MyRank, ranked.MyScore, ranked.MyTierData.Name });
		}
	

		// The home menu's blitz season reward button (MainMenuModule.ReceiveRankingBlitzReward): the ended blitz season's
		// reward comes once, with the popup of that season's blitz record; a second claim is refused and gives nothing.
		[Fact]
		public void ABlitzSeasonRewardIsGivenOnce()
		{
			long now = DateTimeOffset.UtcNow.ToUnixTimeSeconds();
			var world = new World();
			world.SetRankingSeason(2, "Running", now - 3600, now + 3600);
			// Only the silver tier pays, 300 gold, matching the silver record; the bronze record
			// adds nothing.
			world.RankingSeasonRewards["BlitzArena_Silver"] = new List<string[]> { new[] { "money", "Gold", "300" } };
			var alice = new UserState(1, "alice", 5, world);
			alice.AddCard("SpiderManPeterParker", 1);
			alice.AddDeck("Deck 1", "PlayerMale01", new List<string> { "SpiderManPeterParker" });
			alice.AddSeasonRecord("blitzPVP:1", "BlitzArena_Silver", 1100, 12, 3);
			alice.AddSeasonRecord("blitzPVP:2", "BlitzArena_Bronze", 50, 1, 0); // the running season's
			var data = new ServerDataModule();
			var arena = new BlitzArenaModule();
			var listener = new Listener();
			using (var net = new Connected(alice, data, new PlayerPrefsModule(), new CardModule(), new DeckModule(), arena, new MainMenuModule(), listener))
			{
				net.PumpUntil(() => data.User != null);
				new MainMenuModule.ReceiveRankingBlitzReward().Dispatch();
				net.PumpUntil(() => listener.Rewarded != null);
				RankingArenaRewardsPopup.PopupData popup = listener.Rewarded.PopupData;
				Assert.Equal(new object[] { 2, "BlitzArena_Silver", 1, 1100 }, new object[] { popup.Season, popup.Tier, popup.Rank, popup.Score });
				// Exactly 300 shows the reward was given once, on top of no gold at all.
				Assert.Equal(300, data.User.Money.ReadByKey(MoneyType.Gold).free);

				bool again = false;
				BlitzArena_ReadRewardInfo.Ret after = null;
				arena.ReceiveReward(() => again = true);
				// Requests are answered in the order sent, so once this read returns, the second
				// claim has had its answer too.
				arena.ReadRewardInfo(i => after = i);
				net.PumpUntil(() => after != null);
				Assert.False(again || after.available);
				Assert.Equal(300, data.User.Money.ReadByKey(MoneyType.Gold).free);
			}
		}
	

		// The blitz screen's start for a player in the blitz tutorial (stage 700001 cleared, 700002 not): the next
		// tutorial stage is played (Stage.Start, the scripted blitz duel) instead of the rank match.
		[Fact]
		public void APlayerInTheBlitzTutorialPlaysItsNextStage()
		{
			var user = new UserState(1, "alice", 3);
			user.AddCard("SpiderManPeterParker", 1);
			user.AddDeck("Deck 1", "PlayerMale01", new List<string> { "SpiderManPeterParker" });
			user.AddStages("blitz", new List<string> { "700001", "700002" });
			long now = DateTimeOffset.UtcNow.ToUnixTimeSeconds();
			// Stage record at 700001: the first tutorial stage cleared, 700002 next.
			user.Document.Add(UserState.StageTypeId, "blitz", null, "700001", "700001", now, now, "700001");
			var data = new ServerDataModule();
			var listener = new Listener();
			using (var net = new Connected(user, data, new PlayerPrefsModule(), new CardModule(), new DeckModule(), new UserLevelDataModule(), new StoryModule(),
				new StoryHistoryModule(), new BlitzArenaModule(), new BlitzDuelRankingManagerModule(), listener))
			{
				net.PumpUntil(() => data.User != null);
				OpenBlitzScreen();
				new RankStandByUI.StartDuel().Dispatch();
				net.PumpUntil(() => listener.Started != null);
			}

			Assert.Equal(new object[] { DuelType.BlitzPVE, 700002 }, new object[] { listener.Started.DuelParameter.Type, listener.Started.DuelParameter.stageID });
			// Starting the stage already moved the stage record on to 700002.
			Assert.Equal("700002", user.Document.Find(UserState.StageTypeId, "blitz").Fields[0]);
		}
	}
}
