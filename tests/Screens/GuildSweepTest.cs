using System;
using System.Collections.Generic;
using ClientMV;
using ClientMV.Data;
using ClientMV.ReddotIndicator;
using ClientMV.UI.Guild;
using EvtaRel;
using GameServer;
using IxmeZa;
using Melvezo;
using SELRINOR.Network;
using Tests.Network;
using Xunit;
using ZenviRen;
using ZenviRen.ReddotIndicator;
using GuildMessage = ClientMV.UI.Guild.GuildMessage;

namespace Tests.Screens
{
	// Faults found sweeping the guild screens (GuildSceneModule, registered by the guild scene by name) on the game-server
	// stand-in: alice leads guild_1; bob asks to join or is a member.
	[Collection("Engine")]
	public class GuildSweepTest
	{
		/// <summary>
		/// IsJoin of the last JoiningGuild. It stays null until the scene has read the account's
		/// guild.
		/// </summary>
		private class Listener : Module
		{
			public bool? Joining;

			[Handler]
			private void On(GuildMessage.JoiningGuild msg) { Joining = msg.IsJoin; }
		}

		private readonly World world = new World();
		private readonly UserState alice;
		private readonly UserState bob;

		public GuildSweepTest()
		{
			BundleResources.LocalPath = AppDomain.CurrentDomain.BaseDirectory;
			DB.PreAssetBundleInit();
			DB.PostAssetBundleInit();
			alice = new UserState(1, "alice", 15, world);
			world.AddGuild("guild_1", "Knights", alice);
			bob = new UserState(2, "bob", 15, world);
		}

		/// <summary>
		/// Makes bob a member by request and accept on the server side.
		/// </summary>
		private void Member()
		{
			bob.RequestJoinGuild("guild_1");
			alice.AcceptJoinGuild("bob");
		}

		// the user on the guild screen once it has read the account's guild
		private static void OnGuildScene(UserState user, Action<Connected, Listener, ServerDataModule> job, params IModule[] more)
		{
			var data = new ServerDataModule();
			var listener = new Listener();
			var modules = new List<IModule> { data, new GuildModule(), new PlayerPrefsModule(), new CardModule(), new DeckModule(), listener };
			// Extra modules are registered with the rest before login, so a test can use them
			// after the scene opens.
			modules.AddRange(more);
			using (var net = new Connected(user, modules.ToArray()))
			{
				net.PumpUntil(() => data.User != null);
				GameSystem.DynamicRegisterModule("MoneyModule");
				GameSystem.DynamicRegisterModule("GuildSceneModule");
				// Waits until the scene has told JoiningGuild, so job starts once the guild is
				// read.
				net.PumpUntil(() => listener.Joining != null);
				job(net, listener, data);
			}
		}

		// a member without a card request is marked that a card may be requested (the call ReddotController answers after a
		// request or when its time runs out); entering the guild screen clears the mark (RemoveGuildMenuReddotOnEnter)
		[Fact]
		public void EnteringTheGuildClearsTheCardRequestableMark()
		{
			var data = new ServerDataModule();
			var reddot = new ReddotIndicatorModule();
			using (var net = new Connected(alice, data, new PlayerPrefsModule(), new ShopModule(), new MailModule(), new CardModule(),
				new CollectionModule(), new EventNewsModule(), new DeckModule(), new GuildModule(), reddot, new ReddotController(), new CardRenewalModule()))
			{
				net.PumpUntil(() => data.User != null);
				// Login success and the card request mark's call are dispatched by hand. The mark
				// must be set before entering, or the check below would prove nothing.
				new LoginModule.LoginSuccessMessage().Dispatch();
				new ReddotMessage.UpdateGuildCardRequestReddotCall().Dispatch();
				Assert.True(reddot.GetContentStatus(IndicatorData.GuildCardRequestable));
				GameSystem.DynamicRegisterModule("MoneyModule");
				GameSystem.DynamicRegisterModule("GuildSceneModule");
				// Checked right after registering, with no pump, so it is cleared on entering and
				// not by a server answer.
				Assert.False(reddot.GetContentStatus(IndicatorData.GuildCardRequestable));
			}
		}

		// a user waiting on the guild screen while an Elder accepts the join request is told (InboxType.Guild "accepted",
		// GuildAcceptedMessage) and the screen shows the guild
		[Fact]
		public void AUserOnTheGuildScreenIsShownTheGuildOnceAccepted()
		{
			// Requested before login, so bob enters as not joined and is accepted while on the
			// screen.
			bob.RequestJoinGuild("guild_1");
			OnGuildScene(bob, (net, listener, data) =>
			{
				alice.AcceptJoinGuild("bob");
				net.PumpUntil(() => listener.Joining == true);
				var members = GameSystem.FindModule<GuildSceneModule>().MyGuildData.MemberList;
				Assert.Equal(new[] { "alice", "bob" }, members.ConvertAll(m => m.CharacterName));
			});
		}

		// a member kicked while on the guild screen, whose next guild call is refused (not in the guild any more), is still
		// told by the next answer's patch that the account is in no guild
		[Fact]
		public void AKickedMemberIsInNoGuildAfterARefusedCall()
		{
			Member();
			OnGuildScene(bob, (net, listener, data) =>
			{
				alice.KickGuildMember("bob");
				// bob, already kicked, asks to kick alice, and the server refuses him as no longer
				// a member.
				new GuildMessage.KickMember { MemberName = "alice" }.Dispatch(); // refused
				// The refused answer still carries the account patch that clears isInGuild.
				net.PumpUntil(() => !data.User.Account.TryRead().isInGuild);
			});
		}

		// the join popup's introduction (ApplyGuild -> Guild.RequestJoin's comment) is what the guild's join request list shows
		[Fact]
		public void AJoinRequestIsListedWithItsIntroduction()
		{
			OnGuildScene(bob, (net, listener, data) =>
			{
				new GuildMessage.ApplyGuild { GuildBasicData = new GuildBasicData { ID = "guild_1" }, IntroduceText = "hello" }.Dispatch();
				// A guildAccount means the join request was taken.
				net.PumpUntil(() => data.User.Account.TryRead().guildAccount != null);
			});
			OnGuildScene(alice, (net, listener, data) =>
				Assert.Equal("hello", Assert.Single(GameSystem.FindModule<GuildSceneModule>().JoinRequestDataList).Introduce));
		}

		// the guild chat tells of a kick by the member grade popup (a "notification" item, SubType Kick, its target)
		[Fact]
		public void TheGuildChatTellsOfAKick()
		{
			Member();
			// Passed as an extra module, so the lambda can read the chat after the kick.
			var chat = new GuildChatModule();
			OnGuildScene(alice, (net, listener, data) =>
			{
				new GuildMessage.KickMember { MemberName = "bob" }.Dispatch();
				// Waits on the world's guild, since the kick's effect on the client isn't checked
				// here.
				net.PumpUntil(() => !world.Guilds["guild_1"].Members.Contains(bob));
				List<GuildChatItem> items = null;
				chat.ReadRecentChatItems(null, ret => items = ret, Assert.Fail);
				net.PumpUntil(() => items != null);
				var kick = Assert.IsType<ChatItemNotification>(items[items.Count - 1]);
				Assert.Equal(("Kick", "bob"), (kick.SubType, kick.TargetUserName));
			}, chat);
		}
	}
}
