using System;
using System.Collections.Generic;
using System.Linq;
using ClientMV;
using ClientMV.Data;
using ClientMV.DuelScene;
using ClientMV.Presentation;
using ClientMV.Protocol;
using EvtaRel;
using EvtaRel.Data;
using EvtaRel.Duel;
using EvtaRel.Duel.Action;
using EvtaRel.Duel.AI;
using EvtaRel.Duel.Execution;
using GameServer;
using IxmeZa;
using Melvezo;
using Newtonsoft.Json.Linq;
using SELRINOR.Network;
using Tests.DuelScene;
using Tests.Network;
using Xunit;
using Assert = Xunit.Assert;
using DuelType = EvtaRel.Duel.DuelType;
using Leader = EvtaRel.Duel.Leader;

namespace Tests.Screens
{
	// PvP sweep: duels started from their rooms are played on in the duel scene (the duel module's StartDuel reads the
	// room, PVPRoom.GetPVPRoomBasicInfo, and without one ends the duel at once) and finish through their room; a ranking
	// arena player's rank start goes to matching.
	[Collection("Engine")]
	public class PvpSweepTest
	{
		/// <summary>
		/// Result holds whichever result screen was switched to, for a duel or for a rank.
		/// </summary>
		private class Listener : Module
		{
			public MVStateModule.SwitchToPvP Started;
			public MessageBase Result;
			public MVStateModule.SwitchToMatching Matching;

			[Handler] private void On(MVStateModule.SwitchToPvP msg) { Started = msg; }
			[Handler] private void On(MVStateModule.SwitchToDuelResult msg) { Result = msg; }
			[Handler] private void On(MVStateModule.SwitchToRankResult msg) { Result = msg; }
			[Handler] private void On(MVStateModule.SwitchToMatching msg) { Matching = msg; }
		}

		public PvpSweepTest()
		{
			BundleResources.LocalPath = AppDomain.CurrentDomain.BaseDirectory;
			DB.PreAssetBundleInit();
			DB.PostAssetBundleInit();
		}

		private static UserState User(long id, string name, World world = null)
		{
			var user = world == null ? new UserState(id, name, 5) : new UserState(id, name, 5, world);
			user.AddCard("SpiderManPeterParker", 1);
			user.AddDeck("Deck 1", "PlayerMale01", new List<string> { "SpiderManPeterParker" });
			return user;
		}

		// The duel scene opens the started duel (DuelStartTest.SceneOnLoad builds the scene); pumps until the server has
		// answered the start's calls.
		private static DuelModule EnterDuelScene(Connected net, Listener listener)
		{
			DuelModule duel = DuelStartTest.Opened(net);
			bool answered = false;
			// Errors also count as an answer, because only the order after the start's calls
			// matters here.
			net.Rpc.PVPRoom.GetPVPRoomBasicInfoAsync(r => answered = true, e => answered = true); // answered after the start's
			net.PumpUntil(() => answered);
			return duel;
		}

		// The blitz screen's start for a first tier player (BlitzPVP.StartAI): in the duel scene the AI match is played
		// on, not ended at once as a room left.
		[Fact]
		public void TheBlitzAIMatchIsPlayedOnInTheDuelScene()
		{
			UserState user = User(1, "alice");
			user.SetRankedTiers("blitzPVP", DB.BlitzPVPTierDataRepository.GetAllValues().Select(t => new UserState.RankedTier { Name = t.Name, ScoreMax = t.ScoreMax }).ToList());
			user.WriteBlitzDeck("Blitz", "PlayerMale01", new List<string> { "SpiderManPeterParker" });
			// The AI's deck holds ten copies of the one card.
			var ai = new DeckInfo("Deck 1", "PlayerMale01", Enumerable.Repeat(new CardInfo("SpiderManPeterParker", 1), 10).ToList());
			user.AddBlitzAIMatch(new JObject { ["userId"] = 0, ["userName"] = "AI", ["userLevel"] = 1, ["deckInfo"] = JObject.FromObject(ai) }, FriendDuelTest.SerializedDuel(DuelType.BlitzServerPVE));
			var data = new ServerDataModule();
			var listener = new Listener();
			var manager = new BlitzDuelRankingManagerModule();
			using (new DuelStartTest.SceneOnLoad())
			using (var net = new Connected(user, data, new PlayerPrefsModule(), new CardModule(), new DeckModule(), new UserLevelDataModule(), new MailModule(),
				new RewardModule(), new HistoryModule(), new DuelSceneEndModule(), manager, new BlitzArenaModule(), listener, new MVSceneLoadModule(), new MVStateModule()))
			{
				net.PumpUntil(() => data.User != null);
				manager.Initiate(() => Assert.Fail("StartAI failed"));
				net.PumpUntil(() => listener.Started != null);
				DuelModule duel = EnterDuelScene(net, listener);
				// No result and a duel still running: the match was not ended as soon as it
				// opened.
				Assert.Null(listener.Result);
				Assert.False(duel.Duel.IsDuelEnd);
			}
		}

		// bob accepts alice's invitation; his client starts the friend duel, plays it and, won, finishes it through the
		// room (FriendPVP.FinishDuel): the room ends and the result screen shows the win.
		[Fact]
		public void AFriendDuelIsPlayedAndFinishedThroughItsRoom()
		{
			var world = new World { PvpDuel = FriendDuelTest.SerializedDuel(DuelType.FriendPVP) };
			UserState alice = User(1, "alice", world);
			UserState bob = User(2, "bob", world);
			alice.InviteFriend("bob");
			bob.AcceptFriend("alice");
			var data = new ServerDataModule();
			var listener = new Listener();
			using (new DuelStartTest.SceneOnLoad())
			using (var inviter = new FriendDuelTest.Online(alice))
			using (var net = new Connected(bob, data, new PlayerPrefsModule(), new CardModule(), new DeckModule(), new UserLevelDataModule(), new MailModule(),
				new RewardModule(), new HistoryModule(), new DuelSceneEndModule(), new DuelRequestModule(), listener, new MVSceneLoadModule(), new MVStateModule()))
			{
				// Waiting for bob to be online too lets alice's invitation reach his client.
				net.PumpUntil(() => data.User != null && world.IsOnline(bob));
				alice.InviteDuel(bob.UserId, 0);
				bob.AcceptDuel(alice.UserId, 0);
				net.PumpUntil(() => listener.Started != null);
				DuelModule duel = EnterDuelScene(net, listener);
				Assert.Null(listener.Result);
				// alice's client starts the duel and gives up (PVPRoom.AddDuelAction); the room's executions end bob's duel
				foreach (IDuelAction action in new IDuelAction[] { new DuelActionStartDuel(PlayerNo.Player1), new DuelActionGiveUpDuel(PlayerNo.Player1) })
				{
					// Each action goes to the room as its name and its JSON-serialized body, the
					// way a client sends it.
					inviter.Call("PVPRoom", "AddDuelAction", new JObject { ["actionName"] = action.GetActionName(), ["action"] = Newtonsoft.Json.JsonConvert.SerializeObject(action) });
				}
				DuelStartTest.Frames(net, () => listener.Result != null);
			}
			Assert.True(Assert.IsType<MVStateModule.SwitchToDuelResult>(listener.Result).IsWin);
			// The room has ended, so field 5 of bob's account row is empty again.
			Assert.Null(bob.Document.Find(UserState.AccountTypeId, "").Fields[5]);
		}
	
		// The rank screen's start (DuelRankingManagerModule.Initiate) for a player of the ranking arena (a record of its
		// tier Hero): not the first tier, so the matching screen, whose queue (RankPVPQueueModule) waits in the arena's.
		[Fact]
		public void ARankingArenaPlayersStartWaitsInTheArenasQueue()
		{
			long now = DateTimeOffset.UtcNow.ToUnixTimeSeconds();
			var world = new World();
			// The season runs from an hour ago until an hour from now, so it is running at the
			// start.
			world.SetRankingSeason(1, "Running", now - 3600, now + 3600);
			UserState user = User(1, "alice", world);
			user.AddSeasonRecord("rankingPVP", "Hero", 1200, 20, 4);
			var data = new ServerDataModule();
			var listener = new Listener();
			var manager = new DuelRankingManagerModule();
			using (var net = new Connected(user, data, new PlayerPrefsModule(), new CardModule(), new DeckModule(), manager, listener))
			{
				net.PumpUntil(() => data.User != null);
				manager.Initiate(() => Assert.Fail("StartAI"));
				// This is read without pumping because Initiate switches to matching at once for a
				// tier that is not the first.
				Assert.Equal(DuelType.RankingPVP, listener.Matching.DuelType);
				GameSystem.DynamicRegisterModule("RankPVPQueueModule");
				GameSystem.FindModule<RankPVPQueueModule>().SwitchToWaitState();
				// The queue's wait reaches the server, which keeps the user in the ranking queue.
				net.PumpUntil(() => user.IsInRankingQueue);
			}
		}
	}
}
