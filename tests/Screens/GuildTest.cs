/*
 * Drives the guild screen's scene module through a live connection and checks what it shows and
 * sends. Each test first fills a shared World with users and guilds, then opens the scene as one
 * user with OnGuildScene, dispatches the screen's messages and pumps until the Listener has
 * recorded a reply, an update or an error. Each OnGuildScene call is its own login session, and
 * the World keeps its state between sessions. A later session in the same test therefore sees what
 * an earlier one did, such as a kick, a leave or a disband.
 */
using System;
using System.Linq;
using ClientMV;
using ClientMV.Data;
using ClientMV.UI.Guild;
using ClientMV.UI.Modal;
using EvtaRel;
using GameServer;
using IxmeZa;
using Melvezo;
using SELRINOR.Network;
using Tests.Network;
using Xunit;
using Assert = Xunit.Assert;
using GuildMessage = ClientMV.UI.Guild.GuildMessage;

namespace Tests.Screens
{
	// The guild scene registers GuildSceneModule by name; on opening it reads the account's guild (Guild.SyncAccount, Sync,
	// GetMemberStatusList) and tells the screen (JoiningGuild). Its handlers: the create popup's CreateGuild, the search's
	// RequestSearchedGuildList, the member grade popup's KickMember, the etc popup's LeaveGuild. Users of one world on the
	// game-server stand-in, each logging in in turn.
	[Collection("Engine")]
	public class GuildTest
	{
		/// <summary>
		/// Records the latest message of each kind, so each wait below can pump until one field is
		/// no longer null. Joining is a nullable bool so that "not told yet" (null) differs from
		/// "told: not in a guild" (false).
		/// </summary>
		private class Listener : Module
		{
			public bool? Joining;
			public GuildMessage.CreateGuild Created;
			public GuildMessage.RequestSearchedGuildList Searched;
			public GuildGradePopup.Update Grades;
			public ModalModule.OpenDialogueMessage Dialogue;
			public string Error;
			public GuildMessage.ReceiveChatData Chat;

			[Handler]
			private void On(GuildMessage.JoiningGuild msg) { Joining = msg.IsJoin; }

			/// <summary>
			/// Create passes this listener to Request, so the answered CreateGuild request object
			/// arrives here; tests then read IsSuccess off it, because Create itself waits only for
			/// the reply, not for success.
			/// </summary>
			[ReplyHandler]
			private void On(GuildMessage.CreateGuild msg) { Created = msg; }

			[ReplyHandler]
			private void On(GuildMessage.RequestSearchedGuildList msg) { Searched = msg; }

			[Handler]
			private void On(GuildGradePopup.Update msg) { Grades = msg; }

			[Handler]
			private void On(ModalModule.OpenDialogueMessage msg) { Dialogue = msg; }

			/// <summary>
			/// Only the fail reason string is kept, such as "DUPLICATE_NAME" or "PERMISSION_DENIED"
			/// below; most waits also stop on Error, so a refused request ends the pump instead of
			/// leaving it waiting for a reply that never comes.
			/// </summary>
			[Handler]
			private void On(ModalModule.ShowErrorPopupMessage msg) { Error = msg.FailReason; }

			[Handler]
			private void On(GuildMessage.ReceiveChatData msg) { Chat = msg; }
		}

		/// <summary>
		/// xUnit builds a new GuildTest for every test, so each test starts with an empty World of
		/// its own.
		/// </summary>
		private readonly World world = new World();

		/// <summary>
		/// The data tables must be loaded before any user or guild is built: the resource path is
		/// set to the test output folder first, then both init phases run in that order.
		/// </summary>
		public GuildTest()
		{
			BundleResources.LocalPath = AppDomain.CurrentDomain.BaseDirectory;
			DB.PreAssetBundleInit();
			DB.PostAssetBundleInit();
		}

		/// <summary>
		/// Waits for the user data before the scene modules are registered, then waits for
		/// JoiningGuild before running the job; the connection is disposed when the job returns,
		/// ending that login session.
		/// </summary>
		private static void OnGuildScene(UserState user, Action<Connected, Listener, ServerDataModule> job)
		{
			var data = new ServerDataModule();
			var listener = new Listener();
			using (var net = new Connected(user, data, new GuildModule(), new PlayerPrefsModule(), new CardModule(), new DeckModule(), listener))
			{
				net.PumpUntil(() => data.User != null);
				GameSystem.DynamicRegisterModule("MoneyModule");
				GameSystem.DynamicRegisterModule("GuildSceneModule");
				net.PumpUntil(() => listener.Joining != null);
				job(net, listener, data);
			}
		}

		private UserState Creator(long id, string name)
		{
			var user = new UserState(id, name, 15, world); // GuildCreationLevel
			// 6000 gold against the creation cost of 5000 leaves 1000 after a successful creation,
			// which is the amount the first test checks.
			user.SetMoney("Gold", 6000, 0);
			return user;
		}

		private static void Create(Connected net, Listener listener, string name)
		{
			// The options are fixed; only the name varies between tests.
			var option = new GuildOptionData { EmblemName = "Emblem01", Location = "ALL", OpenType = OpenType.Public, MaxLimitLevel = 50 };
			new GuildMessage.CreateGuild { GuildName = name, CreateData = option }.Request(listener);
			net.PumpUntil(() => listener.Created != null);
		}

		[Fact]
		public void ACreatedGuildIsLedByItsCreatorAndFoundBySearch()
		{
			OnGuildScene(Creator(1, "alice"), (net, listener, data) =>
			{
				Create(net, listener, "Knights");
				// Joining was set once when the scene opened, and after the creation it must read
				// true.
				Assert.True(listener.Created.IsSuccess && listener.Joining.Value);
				GuildMemberScrollData me = Assert.Single(GameSystem.FindModule<GuildSceneModule>().MyGuildData.MemberList);
				Assert.Equal(new object[] { "alice", Grade.Leader, true }, new object[] { me.CharacterName, me.Grade, me.IsOnline });
				Assert.Equal(1000, data.User.Money.ReadByKey(MoneyType.Gold).free); // GuildCreationCost 5000

				// The lowercase fragment "knig" must still find "Knights", and only that one
				// guild.
				new GuildMessage.RequestSearchedGuildList { GuildName = "knig" }.Request(listener);
				net.PumpUntil(() => listener.Searched != null);
				GuildDetailData found = Assert.Single(listener.Searched.SearchedDataList);
				Assert.Equal(new[] { "Knights", "alice" }, new[] { found.BasicData.GuildName, found.GuildMasterName });
			});
		}

		// The new guild's chat (GuildChatUIModule) opens on its RoomCreated notice, whose index the leader's first message is sent after.
		[Fact]
		public void ANewGuildsChatTakesTheLeadersFirstMessage()
		{
			OnGuildScene(Creator(1, "alice"), (net, listener, data) =>
			{
				Create(net, listener, "Knights");
				// The chat modules are registered only after the guild exists, inside the same
				// session.
				GameSystem.DynamicRegisterModule("GuildChatModule");
				GameSystem.DynamicRegisterModule("GuildChatUIModule");
				var chat = new GuildMessage.RequestChatDataList();
				chat.Request(listener);
				// The request object itself is filled in; waiting on its ChatDataList means the
				// answer has arrived.
				net.PumpUntil(() => chat.ChatDataList != null);
				Assert.Equal("RoomCreated", Assert.IsType<ChatData_Notice>(Assert.Single(chat.ChatDataList)).NoticeType);

				new GuildMessage.SendChatData { ChatData = new ChatData_Chat { ChatText = "hello" } }.Dispatch();
				// If an error arrives instead of the chat, listener.Chat is null, and IsType then
				// fails with a type assertion instead of a null dereference.
				net.PumpUntil(() => listener.Chat != null || listener.Error != null);
				Assert.Equal("hello", Assert.IsType<ChatData_Chat>(listener.Chat?.ChatData).ChatText);
			});
		}

		[Fact]
		public void AGuildNameTakenIsRefused()
		{
			// The guild is seeded as "Knights" and bob asks for "KNIGHTS", so the refusal shows
			// that names are compared without regard to case; bob's 6000 gold is checked as
			// untouched.
			world.AddGuild("guild_1", "Knights", new UserState(1, "alice", 15, world));
			OnGuildScene(Creator(2, "bob"), (net, listener, data) =>
			{
				Create(net, listener, "KNIGHTS");
				Assert.False(listener.Created.IsSuccess);
				Assert.Equal("DUPLICATE_NAME", listener.Error);
				Assert.Equal(6000, data.User.Money.ReadByKey(MoneyType.Gold).free);
			});
		}

		[Fact]
		public void AGuildIsNotCreatedWithTooLittleGold()
		{
			var user = Creator(1, "alice");
			// 4000 is below the 5000 creation cost, so the request must fail with
			// NOT_ENOUGH_MONEY.
			user.SetMoney("Gold", 4000, 0);
			OnGuildScene(user, (net, listener, data) =>
			{
				Create(net, listener, "Knights");
				Assert.False(listener.Created.IsSuccess);
				Assert.Equal("NOT_ENOUGH_MONEY", listener.Error);
			});
		}

		// alice leads guild_1 with bob and carol as members
		private UserState[] Members()
		{
			// The guild is added with alice as its leader before the others exist. Each member
			// then joins in two steps: a request, then alice's accept. The returned order fixes
			// the indexes the tests use: 0 is alice, 1 is bob, 2 is carol.
			var alice = new UserState(1, "alice", 15, world);
			world.AddGuild("guild_1", "Knights", alice);
			var users = new[] { alice, new UserState(2, "bob", 15, world), new UserState(3, "carol", 15, world) };
			foreach (string name in new[] { "bob", "carol" })
			{
				world.Users[name].RequestJoinGuild("guild_1");
				alice.AcceptJoinGuild(name);
			}
			return users;
		}

		private static void Kick(Connected net, Listener listener, string name)
		{
			new GuildMessage.KickMember { MemberName = name }.Dispatch();
			// The grade popup's Update carries the refreshed member list after a kick; Error
			// covers a refusal.
			net.PumpUntil(() => listener.Grades != null || listener.Error != null);
		}

		[Fact]
		public void TheLeaderKicksAMemberAndAMemberMayNot()
		{
			UserState[] users = Members();
			OnGuildScene(users[1], (net, listener, data) =>
			{
				// bob is only a member, so his kick of carol is refused.
				Kick(net, listener, "carol");
				Assert.Equal("PERMISSION_DENIED", listener.Error);
			});
			OnGuildScene(users[0], (net, listener, data) =>
			{
				Kick(net, listener, "bob");
				// After alice kicks bob, only alice and carol remain, in this order.
				Assert.Equal(new[] { "alice", "carol" }, listener.Grades.DetailData.MemberList.Select(m => m.CharacterName));
			});
			OnGuildScene(users[1], (net, listener, data) =>
			{
				// bob's next login sees no guild: the screen is told false and his account has no
				// guild account.
				Assert.False(listener.Joining.Value);
				Assert.Null(data.User.Account.TryRead().guildAccount);
			});
		}

		[Fact]
		public void AMemberLeavesTheGuild()
		{
			UserState[] users = Members();
			OnGuildScene(users[2], (net, listener, data) =>
			{
				new GuildMessage.LeaveGuild().Dispatch();
				new ModalModule.DestroyModalInstanceMessage().Dispatch(); // the confirm popup closing
				// The wait ends on the dialogue opened after leaving; the account is then checked.
				net.PumpUntil(() => listener.Dialogue != null);
				Assert.False(data.User.Account.TryRead().isInGuild);
			});
			OnGuildScene(users[0], (net, listener, data) =>
			{
				// alice's later session lists only the remaining members.
				var members = GameSystem.FindModule<GuildSceneModule>().MyGuildData.MemberList;
				Assert.Equal(new[] { "alice", "bob" }, members.Select(m => m.CharacterName));
			});
		}

		// the member grade popup's buttons: ChangeMemberGrade with the grade chosen (Leader: SetNewLeader, else SetRank)
		private static GuildModule ChangeGrade(UserState leader, string name, Grade grade)
		{
			// The GuildModule found inside the session is returned and read by callers after the
			// connection is closed.
			GuildModule guild = null;
			OnGuildScene(leader, (net, listener, data) =>
			{
				new GuildMessage.ChangeMemberGrade { MemberData = new GuildMemberScrollData { CharacterName = name, Grade = grade } }.Dispatch();
				net.PumpUntil(() => listener.Grades != null || listener.Error != null);
				Assert.Null(listener.Error);
				guild = GameSystem.FindModule<GuildModule>();
			});
			return guild;
		}

		[Fact]
		public void TheLeaderSetsAMembersRank()
		{
			GuildModule guild = ChangeGrade(Members()[0], "carol", Grade.Elder);
			// Ranks follow member order alice, bob, carol: only carol, the third, changes to
			// Elder.
			Assert.Equal(new[] { "Leader", "Member", "Elder" }, guild.Users.Select(u => u.rank.RawValue));
		}

		[Fact]
		public void TheLeaderHandsLeadershipAndBecomesCoLeader()
		{
			GuildModule guild = ChangeGrade(Members()[0], "bob", Grade.Leader);
			// Handing over leadership makes bob (id 2) the master, and alice's rank becomes
			// CoLeader.
			Assert.Equal(2, guild.Info.masterUserId);
			Assert.Equal(new[] { "CoLeader", "Leader", "Member" }, guild.Users.Select(u => u.rank.RawValue));
		}

		[Fact]
		public void TheLeaderDisbandsTheGuild()
		{
			UserState[] users = Members();
			OnGuildScene(users[0], (net, listener, data) =>
			{
				new GuildMessage.DisbandGuild().Dispatch();
				new ModalModule.DestroyModalInstanceMessage().Dispatch();
				net.PumpUntil(() => listener.Dialogue != null);
				Assert.False(data.User.Account.TryRead().isInGuild);
			});
			// Another member's next login is told that they are no longer in a guild.
			OnGuildScene(users[1], (net, listener, data) => Assert.False(listener.Joining.Value));
		}

		// the join request popup's accept: the screen lists the new member and the requests left
		[Fact]
		public void AnAcceptedRequestIsListedAsAMember()
		{
			var alice = new UserState(1, "alice", 15, world);
			world.AddGuild("guild_1", "Knights", alice);
			new UserState(2, "bob", 15, world).RequestJoinGuild("guild_1");
			new UserState(3, "carol", 15, world).RequestJoinGuild("guild_1");
			OnGuildScene(alice, (net, listener, data) =>
			{
				new GuildMessage.AcceptJoin { UserName = "bob" }.Dispatch();
				var scene = GameSystem.FindModule<GuildSceneModule>();
				// Two members means alice plus bob; the wait also stops on an error so that a
				// refusal fails the test below.
				net.PumpUntil(() => scene.MyGuildData.MemberList.Count == 2 || listener.Error != null);
				Assert.Null(listener.Error);
				// Only carol's request remains after bob's is accepted.
				Assert.Equal(new[] { "carol" }, scene.JoinRequestDataList.Select(r => r.CharacterName));
			});
		}
	}
}
