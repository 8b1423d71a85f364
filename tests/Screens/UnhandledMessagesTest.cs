using System;
using System.Collections.Generic;
using System.Linq;
using ClientMV;
using ClientMV.Data;
using ClientMV.DailyMission;
using ClientMV.DuelScene;
using ClientMV.ReddotIndicator;
using ClientMV.UI;
using ClientMV.UI.Friend;
using EvtaRel;
using EvtaRel.Data;
using EvtaRel.Duel;
using EvtaRel.Duel.AI;
using GameServer;
using IxmeZa;
using Melvezo;
using SELRINOR.Network;
using Tests.DuelScene;
using Tests.Network;
using Xunit;
using ZenviRen;
using ZenviRen.ReddotIndicator;
using Assert = Xunit.Assert;
using DuelType = EvtaRel.Duel.DuelType;
using Leader = EvtaRel.Duel.Leader;

namespace Tests.Screens
{
	// Messages the modules sent that nothing handled. The PvP queue's back button lock (QueueModuleBase ->
	// UIHistoryModule), a PvP duel come back to whose room is gone (PvpModule -> DuelSceneMainModule), the friend list's
	// reddot update (FriendUIModule -> ReddotController).
	[Collection("Engine")]
	public class UnhandledMessagesTest
	{
		private class Listener : Module
		{
			/// <summary>
			/// One entry per SetBackButton, in arrival order. The test expects the lock, then the
			/// unlock.
			/// </summary>
			public readonly List<bool?> Locks = new List<bool?>();
			public MVStateModule.SwitchToState Back;
			public MVStateModule.SwitchToRankResult Result;

			[Handler] private void On(UIHistoryModule.SetBackButton msg) { Locks.Add(msg.LockSceneTranslate); }
			[Handler] private void On(MVStateModule.SwitchToState msg) { Back = msg; }
			[Handler] private void On(MVStateModule.SwitchToRankResult msg) { Result = msg; }
		}

		public UnhandledMessagesTest()
		{
			BundleResources.LocalPath = AppDomain.CurrentDomain.BaseDirectory;
			DB.PreAssetBundleInit();
			DB.PostAssetBundleInit();
		}

		// the battle menu's instant duel (RandomPVPQueueModule): a match found locks the back button (UIHistoryModule's
		// scene back) while it is confirmed; the opponent cancelling unlocks it and goes back to the main menu
		[Fact]
		public void AFoundMatchLocksTheBackButtonUntilTheOpponentCancels()
		{
			var world = new World();
			var alice = new UserState(1, "alice", 5, world);
			var bob = new UserState(2, "bob", 5, world);
			foreach (UserState user in new[] { alice, bob })
			{
				user.AddCard("SpiderManPeterParker", 1);
				user.AddDeck("Deck 1", "PlayerMale01", Enumerable.Repeat("SpiderManPeterParker", 10).ToList());
			}
			// Bob waits first, so alice's wait finds him as the match.
			bob.WaitInstantPVP(0);
			var data = new ServerDataModule();
			var seen = new Listener();
			using (var net = new Connected(alice, data, new PlayerPrefsModule(), new CardModule(), new DeckModule(), new UIHistoryModule(), seen))
			{
				net.PumpUntil(() => data.User != null);
				var queue = new RandomPVPQueueModule();
				GameSystem.RegisterModule(queue);
				queue.SwitchToWaitState();
				// The cancel waits for the lock, so the unlock can only be the second entry.
				net.PumpUntil(() => seen.Locks.Count == 1);
				bob.CancelInstantPVP();
				net.PumpUntil(() => seen.Back != null);
			}
			Assert.Equal(new bool?[] { true, false }, seen.Locks);
			Assert.Equal(MVStateModule.State.MainMenu, seen.Back.State);
		}

		// a ranked PvP duel come back to (PvpModule.StartDuel) whose room the server no longer has: the duel scene goes to
		// the duel's result, lost
		[Fact]
		public void APvpDuelWhoseRoomIsGoneGoesToTheLostResult()
		{
			var deck = new DeckInfo("Deck 1", "PlayerMale01", Enumerable.Repeat(new CardInfo("SpiderManPeterParker", 1), 10).ToList());
			var parameter = new DuelParameter(DuelType.RankingPVP, PlayerNo.Player1,
				new[] { new Leader("PlayerMale01", 1000, false), new Leader("PlayerMale01", 1000, false) },
				new[] { 1000, 1000 }, new[] { 1000, 1000 }, new[] { 3, 3 }, new[] { deck, deck },
				new[] { AIMode.Disable, AIMode.Disable }, new[] { new AIScore(), new AIScore() }, 0, new[] { 1, 1 }, 0, new List<int> { 60 }, false);
			var duel = new EvtaRel.Duel.Duel(parameter, DB.CardDataRepository, DB.TriggerDataRepository, DB.SynergyDataRepository,
				new CardLevelEnhanceTable(DB.CardLevelEnhanceDataRepository.EnhanceTable), new TurnByCosmicFragmentTable(DB.CosmicFragmentDropRatioDataRepository.Table), new BattleConfigData(), null);
			var data = new ServerDataModule();
			var seen = new Listener();
			using (new DuelStartTest.SceneOnLoad())
			using (var net = new Connected(new UserState(1, "alice", 5), data, new PlayerPrefsModule(), new CardModule(), new DeckModule(), new UserLevelDataModule(),
				new MailModule(), new RewardModule(), new HistoryModule(), new DuelSceneEndModule(), seen, new MVSceneLoadModule(), new MVStateModule()))
			{
				net.PumpUntil(() => data.User != null);
				// the matched duel, as the queue hands it on (DuelFactory.CreatePvpDuel); the duel scene opens and starts it
				DuelFactory.CreatePvpDuel(DuelType.RankingPVP, new ClientMV.Protocol.PVPRoomInfo(ClientMV.Protocol.DuelType.Ranking, new ClientMV.Protocol.PVPUserInfo(1, "alice", 5, deck, null), new ClientMV.Protocol.PVPUserInfo(2, "bob", 5, deck, null), 0, 0), duel.Serialize());
				DuelStartTest.Frames(net, () => seen.Result != null);
			}
			// A duel whose room is gone counts as lost.
			Assert.False(seen.Result.IsWin);
		}

		// a received friend request marks the friend reddot; accepted on the request list (FriendUIModule), the list read
		// again has none left and the mark goes
		[Fact]
		public void AcceptingTheLastFriendRequestClearsTheFriendReddot()
		{
			var world = new World();
			var alice = new UserState(1, "alice", 5, world);
			var bob = new UserState(2, "bob", 5, world);
			// Alice's invite becomes a received request on bob's side, and bob is the connected
			// user.
			alice.InviteFriend("bob");
			var data = new ServerDataModule();
			var reddot = new ReddotIndicatorModule();
			using (var net = new Connected(bob, data, new PlayerPrefsModule(), new ShopModule(), new DailyMissionMainModule(), new MailModule(),
				new CardModule(), new CollectionModule(), new EventNewsModule(), new FriendModule(), new FriendUIModule(), reddot, new ReddotController(), new CardRenewalModule()))
			{
				net.PumpUntil(() => data.User != null);
				// The login fill alone has to set the mark from the pending request.
				new LoginModule.LoginSuccessMessage().Dispatch();
				Assert.True(reddot.GetContentStatus(IndicatorData.Friend));
				new FriendUIModule.RequestFriendList { FriendListType = FriendListType.Received }.Dispatch();
				new FriendUIModule.AcceptFriendRequest { FriendName = "alice" }.Dispatch();
				net.PumpUntil(() => !reddot.GetContentStatus(IndicatorData.Friend));
			}
		}
	}
}
