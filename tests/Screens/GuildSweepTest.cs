using System;
using ClientMV;
using ClientMV.Data;
using EvtaRel;
using GameServer;
using IxmeZa;
using Melvezo;
using SELRINOR.Network;
using Tests.Network;
using Xunit;
using GuildMessage = ClientMV.UI.Guild.GuildMessage;
using ZenviRen;
using ZenviRen.ReddotIndicator;
using ClientMV.ReddotIndicator;

namespace Tests.Screens
{
	// Faults found sweeping the guild screens (GuildSceneModule, registered by the guild scene) on the game-server stand-in.
	[Collection("Engine")]
	public class GuildSweepTest
	{
		private class Listener : Module
		{
			public bool? Joining;

			[Handler]
			private void On(GuildMessage.JoiningGuild msg) { Joining = msg.IsJoin; }
		}

		private readonly World world = new World();

		public GuildSweepTest()
		{
			BundleResources.LocalPath = AppDomain.CurrentDomain.BaseDirectory;
			DB.PreAssetBundleInit();
			DB.PostAssetBundleInit();
		}

		// a member without a card request is marked that a card may be requested (the call ReddotController answers after a
		// request or when its time runs out); entering the guild screen clears the mark (RemoveGuildMenuReddotOnEnter)
		[Fact]
		public void EnteringTheGuildClearsTheCardRequestableMark()
		{
			var alice = new UserState(1, "alice", 15, world);
			world.AddGuild("guild_1", "Knights", alice);
			var data = new ServerDataModule();
			var reddot = new ReddotIndicatorModule();
			using (var net = new Connected(alice, data, new PlayerPrefsModule(), new ShopModule(), new MailModule(), new CardModule(),
				new CollectionModule(), new EventNewsModule(), new DeckModule(), new GuildModule(), reddot, new ReddotController()))
			{
				net.PumpUntil(() => data.User != null);
				new LoginModule.LoginSuccessMessage().Dispatch();
				new ReddotMessage.UpdateGuildCardRequestReddotCall().Dispatch();
				Assert.True(reddot.GetContentStatus(IndicatorData.GuildCardRequestable));
				GameSystem.DynamicRegisterModule("MoneyModule");
				GameSystem.DynamicRegisterModule("GuildSceneModule");
				Assert.False(reddot.GetContentStatus(IndicatorData.GuildCardRequestable));
			}
		}

		// a user waiting on the guild screen while an Elder accepts the join request is told (InboxType.Guild "accepted",
		// GuildAcceptedMessage) and the screen shows the guild
		[Fact]
		public void AUserOnTheGuildScreenIsShownTheGuildOnceAccepted()
		{
			var alice = new UserState(1, "alice", 15, world);
			world.AddGuild("guild_1", "Knights", alice);
			var bob = new UserState(2, "bob", 15, world);
			bob.RequestJoinGuild("guild_1");
			var data = new ServerDataModule();
			var listener = new Listener();
			using (var net = new Connected(bob, data, new GuildModule(), new PlayerPrefsModule(), new CardModule(), new DeckModule(), listener))
			{
				net.PumpUntil(() => data.User != null);
				GameSystem.DynamicRegisterModule("MoneyModule");
				GameSystem.DynamicRegisterModule("GuildSceneModule");
				net.PumpUntil(() => listener.Joining == false);
				alice.AcceptJoinGuild("bob");
				net.PumpUntil(() => listener.Joining == true);
				Assert.Equal(new[] { "alice", "bob" }, GameSystem.FindModule<ClientMV.UI.Guild.GuildSceneModule>().MyGuildData.MemberList.ConvertAll(m => m.CharacterName));
			}
		}

		// a member kicked while on the guild screen, whose next guild call is refused (not in the guild any more), is still
		// told by the next answer's patch that the account is in no guild
		[Fact]
		public void AKickedMemberIsInNoGuildAfterARefusedCall()
		{
			var alice = new UserState(1, "alice", 15, world);
			world.AddGuild("guild_1", "Knights", alice);
			var bob = new UserState(2, "bob", 15, world);
			bob.RequestJoinGuild("guild_1");
			alice.AcceptJoinGuild("bob");
			var data = new ServerDataModule();
			var listener = new Listener();
			using (var net = new Connected(bob, data, new GuildModule(), new PlayerPrefsModule(), new CardModule(), new DeckModule(), listener))
			{
				net.PumpUntil(() => data.User != null);
				GameSystem.DynamicRegisterModule("MoneyModule");
				GameSystem.DynamicRegisterModule("GuildSceneModule");
				net.PumpUntil(() => listener.Joining == true);
				alice.KickGuildMember("bob");
				new GuildMessage.KickMember { MemberName = "alice" }.Dispatch(); // refused
				net.PumpUntil(() => !data.User.Account.TryRead().isInGuild);
			}
		}

		// the join popup's introduction (ApplyGuild -> Guild.RequestJoin's comment) is what the guild's join request list shows
		[Fact]
		public void AJoinRequestIsListedWithItsIntroduction()
		{
			var alice = new UserState(1, "alice", 15, world);
			world.AddGuild("guild_1", "Knights", alice);
			var bob = new UserState(2, "bob", 15, world);
			foreach (UserState user in new[] { bob, alice })
			{
				var data = new ServerDataModule();
				var listener = new Listener();
				using (var net = new Connected(user, data, new GuildModule(), new PlayerPrefsModule(), new CardModule(), new DeckModule(), listener))
				{
					net.PumpUntil(() => data.User != null);
					GameSystem.DynamicRegisterModule("MoneyModule");
					GameSystem.DynamicRegisterModule("GuildSceneModule");
					net.PumpUntil(() => listener.Joining != null);
					if (user == bob)
					{
						new GuildMessage.ApplyGuild { GuildBasicData = new ClientMV.UI.Guild.GuildBasicData { ID = "guild_1" }, IntroduceText = "hello" }.Dispatch();
						net.PumpUntil(() => data.User.Account.TryRead().guildAccount != null);
					}
					else
					{
						var request = Assert.Single(GameSystem.FindModule<ClientMV.UI.Guild.GuildSceneModule>().JoinRequestDataList);
						Assert.Equal("hello", request.Introduce);
					}
				}
			}
		}

		// the guild chat tells of a kick by the member grade popup (a "notification" item, SubType Kick, its target)
		[Fact]
		public void TheGuildChatTellsOfAKick()
		{
			var alice = new UserState(1, "alice", 15, world);
			world.AddGuild("guild_1", "Knights", alice);
			var bob = new UserState(2, "bob", 15, world);
			bob.RequestJoinGuild("guild_1");
			alice.AcceptJoinGuild("bob");
			var data = new ServerDataModule();
			var listener = new Listener();
			var chat = new GuildChatModule();
			using (var net = new Connected(alice, data, new GuildModule(), new PlayerPrefsModule(), new CardModule(), new DeckModule(), chat, listener))
			{
				net.PumpUntil(() => data.User != null);
				GameSystem.DynamicRegisterModule("MoneyModule");
				GameSystem.DynamicRegisterModule("GuildSceneModule");
				net.PumpUntil(() => listener.Joining == true);
				new GuildMessage.KickMember { MemberName = "bob" }.Dispatch();
				net.PumpUntil(() => !world.Guilds["guild_1"].Members.Contains(bob));
				System.Collections.Generic.List<GuildChatItem> items = null;
				chat.ReadRecentChatItems(null, ret => items = ret, Assert.Fail);
				net.PumpUntil(() => items != null);
				var kick = Assert.IsType<ChatItemNotification>(items[items.Count - 1]);
				Assert.Equal(("Kick", "bob"), (kick.SubType, kick.TargetUserName));
			}
		}
	}
}
