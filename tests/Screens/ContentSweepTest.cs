/*
 * Drives four content screens, each against a connected test server that holds a user state: the
 * friend list's refuse, cancel and delete, the attendance popup's claim, the guild chat's card
 * request and the trial's daily reset. Listener is one module whose handlers keep what each screen
 * sent last, or count the friend list refreshes, so a test pumps until its field is set. The
 * friend and guild tests put several users in one World, so one user's actions can be checked in
 * the other users' documents.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using ClientMV;
using ClientMV.Data;
using ClientMV.OperationScene;
using ClientMV.Protocol;
using ClientMV.UI.Friend;
using ClientMV.UI.Guild;
using ClientMV.UI.Modal;
using EvtaRel;
using GameServer;
using IxmeZa;
using Melvezo;
using Newtonsoft.Json;
using SELRINOR.Network;
using Tests.Network;
using Xunit;
using GuildMessage = ClientMV.UI.Guild.GuildMessage;
using StageState = ClientMV.Data.StageState;

namespace Tests.Screens
{
	// Faults found by the content screens' sweep (friends, attendance, ...): each test takes the job that failed.
	[Collection("Engine")]
	public class ContentSweepTest
	{
		private class Listener : Module
		{
			/// <summary>
			/// Goes up by one for each RefreshList; the friend test waits for three, one after each
			/// of its actions.
			/// </summary>
			public int Refreshed;
			public ModalModule.OpenDialogueMessage Dialogue;
			public AttendanceCheckMessage.UpdateAttendanceCheckPopup Attendance;
			/// <summary>
			/// Stays null until the guild scene reports whether the user is joining, which the
			/// guild test waits for.
			/// </summary>
			public bool? Joining;
			/// <summary>
			/// The last stage setup. The trial test clears it so it can tell the reset's setup from
			/// the first one.
			/// </summary>
			public OperationMessage.InitStageCall Trial;

			[Handler]
			private void On(FriendUIModule.RefreshList msg) { Refreshed++; }

			[Handler]
			private void On(ModalModule.OpenDialogueMessage msg) { Dialogue = msg; }

			[Handler]
			private void On(AttendanceCheckMessage.UpdateAttendanceCheckPopup msg) { Attendance = msg; }

			[Handler]
			private void On(GuildMessage.JoiningGuild msg) { Joining = msg.IsJoin; }

			[Handler]
			private void On(OperationMessage.InitStageCall msg) { Trial = msg; }
		}

		public ContentSweepTest()
		{
			BundleResources.LocalPath = AppDomain.CurrentDomain.BaseDirectory;
			DB.PreAssetBundleInit();
			DB.PostAssetBundleInit();
		}

		// The friend screen's refuse, cancel and delete (FriendUIModule -> Friend.RejectFriend, CancelInviteFriend,
		// DeleteFriend): each takes the request or friendship from both users and the list is read again.
		[Fact]
		public void TheFriendScreenRefusesCancelsAndDeletes()
		{
			var world = new World();
			var alice = new UserState(1, "alice", 5, world);
			var bob = new UserState(2, "bob", 5, world);
			var carol = new UserState(3, "carol", 5, world);
			var dave = new UserState(4, "dave", 5, world);
			// Bob has alice's request to him and his own request to carol, and after accepting
			// dave's request he has dave as a friend: one case for each action below.
			alice.InviteFriend("bob");
			bob.InviteFriend("carol");
			dave.InviteFriend("bob");
			bob.AcceptFriend("dave");
			var data = new ServerDataModule();
			var friend = new FriendModule();
			var listener = new Listener();
			using (var net = new Connected(bob, data, new PlayerPrefsModule(), new DeckModule(), new UserLevelDataModule(), new DuelRequestModule(), friend, new FriendUIModule(), listener))
			{
				net.PumpUntil(() => data.User != null);
				new FriendUIModule.RejectFriendRequest { FriendName = "alice" }.Dispatch();
				new FriendUIModule.CancelFriendRequest { FriendName = "carol" }.Dispatch();
				new FriendUIModule.DeleteFriendRequest { FriendName = "dave" }.Dispatch();
				// The delete asks first; invoking the kept dialogue's confirm action answers that
				// question as the user would.
				listener.Dialogue.OnConfirmAction(); // the delete's question
				net.PumpUntil(() => listener.Refreshed == 3);

				// Bob's own side: no requests are left and he has no friends.
				Assert.Empty(data.User.FriendRequest.ReadAll());
				Assert.Empty(friend.PullFriendList());
			}
			// Once the connection is disposed, the other users' documents have lost their rows
			// keyed by bob's id.
			Assert.Null(alice.Document.Find(UserState.FriendRequestTypeId, "2"));
			Assert.Null(carol.Document.Find(UserState.FriendRequestTypeId, "2"));
			Assert.Null(dave.Document.Find(UserState.FriendTypeId, "2"));
		}

		// The attendance popup's tab (AttendanceCheckModule.RefreshCall) gets the tab's reward info (sheet, today's index),
		// which its reward button sends back as RequestReward: today's reward comes in.
		[Fact]
		public void TheAttendancePopupsTabGetsTodaysRewardToClaim()
		{
			var user = new UserState(7, "tester", 5);
			// Set up with a day one before today, from which the popup reports today's reward as
			// not yet received.
			user.AddAttendanceReward("Monthly", "Monthly_A", UserState.AttendanceToday() - 1, 3, new List<string[]> { new[] { "money", "Gold", "100" } });
			var data = new ServerDataModule();
			var listener = new Listener();
			using (var net = new Connected(user, data, listener))
			{
				net.PumpUntil(() => data.User != null);
				GameSystem.RegisterModule(new AttendanceCheckModule());
				new AttendanceCheckModule.RefreshCall { IsWeekly = false }.Dispatch();
				// Read without pumping, so the refresh's popup update must already have arrived.
				AttendanceRewardInfo info = listener.Attendance.RewardInfo;
				Assert.False(info.IsReceive);

				new AttendanceCheckMessage.RequestReward { IsWeekly = false, RewardNameKey = info.RewardNameKey, currentIndex = info.CurrentIndex }.Dispatch();
				// The wait ends once a Gold row exists, and that row must then hold the reward's
				// 100.
				net.PumpUntil(() => data.User.Money.ReadByKey(MoneyType.Gold) != null);
				Assert.Equal(100, data.User.Money.ReadByKey(MoneyType.Gold).free);
			}
		}
	
		// The guild chat screen (GuildChatUIModule, registered by the guild scene) shows a member's card request with whether
		// the user may donate to it: the guild level's donate count of the card's rarity (Data/GuildLevelData).
		[Fact]
		public void TheGuildChatShowsAMembersCardRequest()
		{
			var world = new World();
			var alice = new UserState(1, "alice", 15, world);
			var bob = new UserState(2, "bob", 15, world);
			world.AddGuild("guild_1", "Knights", alice);
			bob.RequestJoinGuild("guild_1");
			alice.AcceptJoinGuild("bob");
			world.CardRequestSizes["SpiderManPeterParker"] = 10;
			long now = DateTimeOffset.UtcNow.ToUnixTimeSeconds();
			// Alice gets a row for the card before she asks for it.
			alice.Document.Add(UserState.CardTypeId, "SpiderManPeterParker", 1, 0, now, now);
			alice.RequestCard(0, "SpiderManPeterParker");
			var data = new ServerDataModule();
			var listener = new Listener();
			using (var net = new Connected(bob, data, new GuildModule(), new PlayerPrefsModule(), new CardModule(), new DeckModule(), listener))
			{
				net.PumpUntil(() => data.User != null);
				GameSystem.DynamicRegisterModule("GuildSceneModule");
				// The guild scene's JoiningGuild answer arrives before the chat modules are
				// registered.
				net.PumpUntil(() => listener.Joining != null);
				GameSystem.DynamicRegisterModule("GuildChatModule");
				GameSystem.DynamicRegisterModule("GuildChatUIModule");
				var chat = new GuildMessage.RequestChatDataList();
				// Sent from the listener; the pump then waits for the message's ChatDataList to be
				// filled.
				chat.Request(listener);
				net.PumpUntil(() => chat.ChatDataList != null);

				// Alice's request is the newest chat entry, and its flag says bob may donate to
				// it.
				var request = Assert.IsType<ChatData_RequestCard>(chat.ChatDataList.Last());
				Assert.Equal(new object[] { "alice", "SpiderManPeterParker", true }, new object[] { request.UserName, request.CardName, request.Dominateable });
			}
		}

		// The trial screen's daily reset (OperationMessage.ResetStageCall -> Stage.ResetTrial): the progress is gone, so the
		// first stage is the one to clear and the others are not cleared, whatever the screen showed before.
		[Fact]
		public void AfterTheTrialsResetOnlyTheFirstStageIsToClear()
		{
			var user = new UserState(7, "tester", 3);
			user.AddStages("operation", new List<string> { "300001", "300002", "300003" });
			// Three trial opponents, each with a deck of twelve ThorJaneFoster cards.
			user.SetTrialOpponents(UserState.TrialTypeId, JsonConvert.SerializeObject(new[] { "r1", "r2", "r3" }.Select(name => new TrialOpponent(name, 4,
				JsonConvert.SerializeObject(new DeckInfo(name, "LokiLaufeyson", Enumerable.Repeat(new CardInfo("ThorJaneFoster", 1), 12).ToList()))))));
			user.ResetTrial(UserState.TrialTypeId, "operation");
			GameServer.ServerDocument.Row trial = user.Document.Find(UserState.TrialTypeId, "");
			// Rewritten after ResetTrial, so the stored deal is a day older than the one just
			// made.
			user.Document.Update(trial, (int)trial.Fields[0] - 1, trial.Fields[1]); // dealt yesterday
			user.SetStoryProgress("operation", "300001");
			var data = new ServerDataModule();
			var listener = new Listener();
			using (var net = new Connected(user, data, new StoryModule(), new StoryHistoryModule(), listener))
			{
				net.PumpUntil(() => data.User != null);
				// Registering the controller sends a first stage setup. It is cleared so that the
				// next wait sees only the setup that follows the reset.
				GameSystem.RegisterModule(new OperationSceneController());
				net.PumpUntil(() => listener.Trial != null);
				listener.Trial = null;
				new OperationMessage.ResetStageCall().Dispatch();
				net.PumpUntil(() => listener.Trial != null);
			}
			// Checked after disposal, on what the listener kept from the stage setup sent after
			// the reset.
			Assert.Equal(new[] { StageState.ToClear, StageState.NotCleared, StageState.NotCleared }, listener.Trial.Data.Values.Select(d => d.ClearData.State));
		}
}
}
