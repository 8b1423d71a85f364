using System;
using System.Collections.Generic;
using System.Linq;
using ClientMV;
using ClientMV.Data;
using ClientMV.Protocol;
using ClientMV.UI.Rank;
using ClientMV.UI.RankingArena;
using GameServer;
using IxmeZa;
using Melvezo;
using SELRINOR.Network;
using Tests.Network;
using Xunit;

namespace Tests.Screens
{
	// The ranking arena (RankingArenaModule) and the rank match queue (RankPVPQueueModule) on the game-server stand-in,
	// whose world holds the other users' season records.
	[Collection("Engine")]
	public class RankingTest
	{
		private class Listener : Module
		{
			public RankingArenaInfoUI.Show Shown;
			public MVStateModule.SwitchToState Switched;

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
		}

		// the data tables the game builds at its start (AssetBundleModule)
		public RankingTest()
		{
			BundleResources.LocalPath = AppDomain.CurrentDomain.BaseDirectory;
			DB.PreAssetBundleInit();
			DB.PostAssetBundleInit();
		}

		private static World RunningSeason()
		{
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
				net.PumpUntil(() => data.User != null);
				bool read = false;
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

		// The home menu's season reward (MainMenuModule.ReceiveRankingArenaReward): the ended season's reward comes once;
		// a second claim is refused and gives nothing.
		[Fact]
		public void ASeasonRewardIsGivenOnceAndTheSecondClaimIsRefused()
		{
			World world = RunningSeason();
			world.RankingSeasonRewards["Hero"] = new List<string[]> { new[] { "money", "Gold", "500" } };
			var alice = new UserState(1, "alice", 5, world);
			alice.AddSeasonRecord("rankingPVP:0", "Hero", 1500, 10, 2);
			new UserState(2, "bob", 5, world).AddSeasonRecord("rankingPVP:0", "Hero", 1800, 12, 1);

			var data = new ServerDataModule();
			var arena = new RankingArenaModule();
			using (var net = new Connected(alice, data, arena))
			{
				net.PumpUntil(() => data.User != null);
				RankingArena_ReadRewardInfo.Ret info = null;
				arena.ReadRewardInfo(i => arena.ReceiveReward(() => info = i));
				net.PumpUntil(() => info != null);
				Assert.True(info.available);
				Assert.Equal(2, info.rank);
				Assert.Equal(500, data.User.Money.ReadByKey(EvtaRel.MoneyType.Gold).free);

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
				GameSystem.DynamicRegisterModule("RankPVPQueueModule");
				var queue = GameSystem.FindModule<RankPVPQueueModule>();
				queue.SwitchToWaitState();
				net.PumpUntil(() => user.IsInRankingQueue);
				queue.SwitchToCancelState();
				net.PumpUntil(() => listener.Switched != null);
				Assert.Equal(MVStateModule.State.RankStandby, listener.Switched.State);
				Assert.False(user.IsInRankingQueue);
			}
		}
	}
}
