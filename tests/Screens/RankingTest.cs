/*
 * Each test builds server-side users in a World, connects them with the client modules under test,
 * and pumps the connection until the user document has arrived. It then triggers a module call or
 * a dispatched message and pumps again until Listener has caught the message the screen would
 * open, or until the server's own state changes. The asserts then check that message or state. The
 * data tables are reloaded for each test by the constructor before any module runs.
 */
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
using DuelType = EvtaRel.Duel.DuelType;
using Leader = EvtaRel.Duel.Leader;

namespace Tests.Screens
{
	// The ranking arena (RankingArenaModule) and the rank match queue (RankPVPQueueModule) on the game-server stand-in,
	// whose world holds the other users' season records.
	[Collection("Engine")]
	public class RankingTest
	{
		/// <summary>
		/// Each handler overwrites its field, so only the latest message of each type is kept; a
		/// field left null means that message never came, which is what the PumpUntil conditions
		/// wait on.
		/// </summary>
		private class Listener : Module
		{
			public RankingArenaInfoUI.Show Shown;
			public MVStateModule.SwitchToState Switched;
			public MVStateModule.SwitchToPvP Started;
			public ModalModule.OpenRankingArenaRewardsPopup Rewarded;

			[Handler]
			private void On(RankingArenaInfoUI.Show msg)
			{
				Shown = msg;
			}

			[Handler]
			private void On(MVStateModule.SwitchToState msg)
			{
				Switched = msg;
			}

			[Handler]
			private void On(MVStateModule.SwitchToPvP msg)
			{
				Started = msg;
			}

			[Handler]
			private void On(ModalModule.OpenRankingArenaRewardsPopup msg)
			{
				Rewarded = msg;
			}
		}

		// the data tables the game builds at its start (AssetBundleModule)
		public RankingTest()
		{
			// xUnit creates a new instance for every test, so this path and the two init calls run
			// again, in this order, before each test.
			BundleResources.LocalPath = AppDomain.CurrentDomain.BaseDirectory;
			DB.PreAssetBundleInit();
			DB.PostAssetBundleInit();
		}

		private static World RunningSeason()
		{
			// The season runs from one hour before now to one hour after. With now = 10000 it
			// spans 6400 to 13600, so a test started inside it stays inside it.
			long now = DateTimeOffset.UtcNow.ToUnixTimeSeconds();
			var world = new World();
			world.SetRankingSeason(1, "Running", now - 3600, now + 3600);
			return world;
		}

		// The rank screen reads the season (RankStandbySceneModule), then its ranking button (RankPVPUI.ShowRankingInfoUI)
		// shows the season's top list: the world's users by their score.
		[Fact]
		public void TheRankingShowsTheUsersByTheirScore()
		{
			// Scores 1200, 700 and 300 give the expected order bob, carol, alice with ranks 1, 2,
			// 3. Alice is the connected user, so her row (index 2) is the one marked as her own.
			World world = RunningSeason();
			var alice = new UserState(1, "alice", 5, world);
			alice.AddSeasonRecord("rankingPVP", "Rookie", 300, 3, 1);
			new UserState(2, "bob", 5, world).AddSeasonRecord("rankingPVP", "Hero", 1200, 20, 4);
			new UserState(3, "carol", 5, world).AddSeasonRecord("rankingPVP", "Rookie", 700, 9, 2);

			var data = new ServerDataModule();
			var arena = new RankingArenaModule();
			var listener = new Listener();
			using (var net = new Connected(alice, data, arena, listener))
			{
				// No module call is made before the user document is loaded; the later requests
				// read it.
				net.PumpUntil(() => data.User != null);
				bool read = false;
				// The season has to be read first, as the rank screen does, before its ranking
				// button is pressed.
				arena.ReadSeasonInfo(season => read = true);
				net.PumpUntil(() => read);
				new RankPVPUI.ShowRankingInfoUI().Dispatch();
				net.PumpUntil(() => listener.Shown != null);
			}

			List<ArenaScrollData> top = listener.Shown.Top100RankList;
			Assert.Equal(new[] { "bob", "carol", "alice" }, top.Select(r => r.UserName));
			Assert.Equal(new[] { 1, 2, 3 }, top.Select(r => r.Rank));
			Assert.True(top[2].IsMyRank);
		}

		// The home menu's season reward button (MainMenuModule.ReceiveRankingArenaReward): the ended season's reward comes
		// once, with the popup of that season's record; a second claim is refused and gives nothing.
		[Fact]
		public void ASeasonRewardIsGivenOnceAndTheSecondClaimIsRefused()
		{
			World world = RunningSeason();
			// Players ending in tier "Hero" get one reward entry: 500 Gold.
			world.RankingSeasonRewards["Hero"] = new List<string[]> { new[] { "money", "Gold", "500" } };
			var alice = new UserState(1, "alice", 5, world);
			// Bob's 1800 beats alice's 1500 in the same record key, which is why the popup expects
			// her rank to be 2.
			alice.AddSeasonRecord("rankingPVP:0", "Hero", 1500, 10, 2);
			alice.AddCard("SpiderManPeterParker", 1);
			alice.AddDeck("Deck 1", "PlayerMale01", new List<string> { "SpiderManPeterParker" });
			new UserState(2, "bob", 5, world).AddSeasonRecord("rankingPVP:0", "Hero", 1800, 12, 1);

			var data = new ServerDataModule();
			var arena = new RankingArenaModule();
			var listener = new Listener();
			using (var net = new Connected(alice, data, new PlayerPrefsModule(), new CardModule(), new DeckModule(), arena, new MainMenuModule(), listener))
			{
				net.PumpUntil(() => data.User != null);
				new MainMenuModule.ReceiveRankingArenaReward().Dispatch();
				net.PumpUntil(() => listener.Rewarded != null);
				RankingArenaRewardsPopup.PopupData popup = listener.Rewarded.PopupData;
				Assert.Equal(new object[] { 1, "Hero", 2, 1500 }, new object[] { popup.Season, popup.Tier, popup.Rank, popup.Score });
				// The claim has to credit exactly the tier's 500 free Gold.
				Assert.Equal(500, data.User.Money.ReadByKey(EvtaRel.MoneyType.Gold).free);

				// The second claim's success callback sets again. The later reward-info read is
				// what the test pumps on; after it arrives, the callback must not have run,
				// nothing must be available, and the Gold must still be 500.
				bool again = false;
				RankingArena_ReadRewardInfo.Ret after = null;
				arena.ReceiveReward(() => again = true);
				arena.ReadRewardInfo(i => after = i);
				net.PumpUntil(() => after != null);
				Assert.False(again);
				Assert.False(after.available);
				Assert.Equal(500, data.User.Money.ReadByKey(EvtaRel.MoneyType.Gold).free);
			}
		}

		// The matching screen registers RankPVPQueueModule (its ModuleSetup) and waits in the rank queue with the current
		// deck; going back cancels the wait and returns to the rank screen.
		[Fact]
		public void WaitingInTheRankQueueAndGoingBackReturnsToTheRankScreen()
		{
			var user = new UserState(1, "alice", 5, RunningSeason());
			user.AddCard("SpiderManPeterParker", 1);
			user.AddDeck("Deck 1", "PlayerMale01", new List<string> { "SpiderManPeterParker" });
			var data = new ServerDataModule();
			var listener = new Listener();
			using (var net = new Connected(user, data, new PlayerPrefsModule(), new CardModule(), new DeckModule(), new DuelRankingManagerModule(), listener))
			{
				net.PumpUntil(() => data.User != null);
				// The queue module is registered by name, the way the matching screen's setup does
				// it. FindModule then gets the instance to drive directly.
				GameSystem.DynamicRegisterModule("RankPVPQueueModule");
				var queue = GameSystem.FindModule<RankPVPQueueModule>();
				queue.SwitchToWaitState();
				// The wait is checked on the server side through the user's queue flag, not
				// through a client message.
				net.PumpUntil(() => user.IsInRankingQueue);
				queue.SwitchToCancelState();
				// Cancelling sends the state switch back to RankStandby and takes the user out of
				// the server queue.
				net.PumpUntil(() => listener.Switched != null);
				Assert.Equal(MVStateModule.State.RankStandby, listener.Switched.State);
				Assert.False(user.IsInRankingQueue);
			}
		}

		// The rank screen's start (RankStandbySceneModule.StartRankDuel -> DuelRankingManagerModule.Initiate): a player with
		// no record is of the first tier, whose rank duel is the server's AI match (RankingPVP.StartAI), started as a PvP duel.
		[Fact]
		public void AFirstTierPlayersRankDuelIsTheServersAIMatch()
		{
			var opponentDeck = new DeckInfo("Loki", "LokiLaufeyson", Enumerable.Repeat(new CardInfo("LokiLaufeyson", 2), 10).ToList());
			var myDeck = new DeckInfo("Deck 1", "PlayerMale01", Enumerable.Repeat(new CardInfo("SpiderManPeterParker", 1), 10).ToList());
			var parameter = new DuelParameter(DuelType.RankingPVE, PlayerNo.Player1,
				new[] { new Leader("PlayerMale01", 1000, false), new Leader("LokiLaufeyson", 1000, false) },
				new[] { 1000, 1000 }, new[] { 1000, 1000 }, new[] { 3, 1 }, new[] { myDeck, opponentDeck },
				new[] { AIMode.Disable, AIMode.AIPractice }, new[] { new AIScore(), new AIScore() },
				0, new[] { 1, 1 }, 0, new List<int> { 60 }, false);
			var duel = new EvtaRel.Duel.Duel(parameter, DB.CardDataRepository, DB.TriggerDataRepository, DB.SynergyDataRepository,
				new CardLevelEnhanceTable(DB.CardLevelEnhanceDataRepository.EnhanceTable), new TurnByCosmicFragmentTable(DB.CosmicFragmentDropRatioDataRepository.Table), new BattleConfigData(), null);
			// This user is given no season record, which is the case the test relies on for the
			// first-tier path. The AI match queued below carries the serialized duel, with the
			// Loki deck as player 2.
			var user = new UserState(1, "alice", 3);
			user.AddCard("SpiderManPeterParker", 1);
			user.AddDeck("Deck 1", "PlayerMale01", myDeck.Cards.Select(c => c.CardName).ToList());
			user.AddRankingAIMatch(new JObject { ["userId"] = 0, ["userName"] = "AI", ["userLevel"] = 1, ["deckInfo"] = JObject.FromObject(opponentDeck) }, duel.Serialize());
			var data = new ServerDataModule();
			var listener = new Listener();
			var manager = new DuelRankingManagerModule();
			using (var net = new Connected(user, data, new PlayerPrefsModule(), new CardModule(), new DeckModule(), manager, listener))
			{
				net.PumpUntil(() => data.User != null);
				// If the server refuses the AI start, the failure callback fails the test at once
				// instead of leaving the pump to wait.
				manager.Initiate(() => Assert.Fail("StartAI failed"));
				net.PumpUntil(() => listener.Started != null);
			}

			Assert.Equal(DuelType.RankingPVE, listener.Started.Duel.DuelType);
			// The deck the server stored for the AI match has to reach the client's duel parameter
			// as player 2's deck.
			Assert.Equal(opponentDeck.Cards, listener.Started.DuelParameter.GetDeckInfo(PlayerNo.Player2).Cards);
		}
	}
}
