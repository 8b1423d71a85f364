using System;
using System.Collections.Generic;
using ClientMV;
using ClientMV.DailyMission;
using ClientMV.Data;
using ClientMV.ReddotIndicator;
using EvtaRel;
using GameServer;
using IxmeZa;
using Melvezo;
using SELRINOR.Network;
using Tests.Network;
using Xunit;
using ZenviRen;
using ZenviRen.ReddotIndicator;

namespace Tests.Screens
{
	// ReddotController fills the friend, attendance and guild join request indicators at login (LoginSuccessMessage) too:
	// from FriendModule's HasFriendRequestQuery, the AttendanceCheckModule StartSceneModule registers before the login
	// finishes, and the guild's Guild.Sync for a leader.
	[Collection("Engine")]
	public class ReddotSocialTest
	{
		public ReddotSocialTest()
		{
			BundleResources.LocalPath = AppDomain.CurrentDomain.BaseDirectory;
			DB.PreAssetBundleInit();
			DB.PostAssetBundleInit();
		}

		// the MainUI scene's reddot modules and those they read, the friend module; AttendanceCheckModule as StartSceneModule
		// registers it once the user document is in; then the login finished
		private static Connected Login(UserState user, ReddotIndicatorModule reddot)
		{
			var data = new ServerDataModule();
			var net = new Connected(user, data, new PlayerPrefsModule(), new ShopModule(), new DailyMissionMainModule(), new MailModule(),
				new CardModule(), new CollectionModule(), new EventNewsModule(), new FriendModule(), reddot, new ReddotController(), new CardRenewalModule());
			net.PumpUntil(() => data.User != null);
			// Registered by instance after the user document arrives and before the login message,
			// so the attendance state exists when the indicators are filled.
			GameSystem.RegisterModule(new AttendanceCheckModule());
			new LoginModule.LoginSuccessMessage().Dispatch();
			return net;
		}

		[Fact]
		public void AFriendRequestReceivedIsMarkedAtLogin()
		{
			var world = new World();
			var alice = new UserState(1, "alice", 5, world);
			var bob = new UserState(2, "bob", 5, world);
			// The invite comes before bob logs in, so the request already stands at login.
			alice.InviteFriend("bob");
			var reddot = new ReddotIndicatorModule();
			using (Login(bob, reddot))
			{
				Assert.True(reddot.GetContentStatus(IndicatorData.Friend));
			}
		}

		// a request sent while the user plays comes as an inbox message (FriendInvitedMessage), which ReddotController marks
		[Fact]
		public void AFriendRequestReceivedOnlineIsMarked()
		{
			var world = new World();
			var alice = new UserState(1, "alice", 5, world);
			var bob = new UserState(2, "bob", 5, world);
			var reddot = new ReddotIndicatorModule();
			using (var net = Login(bob, reddot))
			{
				// Unmarked until the invite exists.
				Assert.False(reddot.GetContentStatus(IndicatorData.Friend));
				alice.InviteFriend("bob");
				net.PumpUntil(() => reddot.GetContentStatus(IndicatorData.Friend));
			}
		}

		[Fact]
		public void AnUnclaimedAttendanceRewardIsMarkedAtLogin()
		{
			var user = new UserState(7, "tester", 5);
			// An attendance reward from the day before today, not yet claimed.
			user.AddAttendanceReward("Monthly", "Monthly_A", UserState.AttendanceToday() - 1, 3, new List<string[]> { new[] { "money", "Gold", "100" } });
			var reddot = new ReddotIndicatorModule();
			using (Login(user, reddot))
			{
				Assert.True(reddot.GetContentStatus(IndicatorData.AttendanceCheck));
			}
		}

		// the leader logs in while a user waits to join: the guild's sync shows the request
		[Fact]
		public void AGuildJoinRequestIsMarkedForTheLeaderAtLogin()
		{
			var world = new World();
			var alice = new UserState(1, "alice", 5, world);
			var bob = new UserState(2, "bob", 5, world);
			// bob leads guild_1, so alice's request waits for him.
			world.AddGuild("guild_1", "Knights", bob);
			alice.RequestJoinGuild("guild_1");
			var reddot = new ReddotIndicatorModule();
			using (var net = Login(bob, reddot))
			{
				net.PumpUntil(() => reddot.GetContentStatus(IndicatorData.GuildJoinRequest));
			}
		}

		// a request made while the leader plays comes as an inbox message (GuildJoinRequestedMessage) to GuildHandlerModule,
		// which nothing in the files registers (a scene would: the test does)
		[Fact]
		public void AGuildJoinRequestMadeWhileTheLeaderPlaysIsMarked()
		{
			var world = new World();
			var alice = new UserState(1, "alice", 5, world);
			var bob = new UserState(2, "bob", 5, world);
			world.AddGuild("guild_1", "Knights", bob);
			var reddot = new ReddotIndicatorModule();
			using (var net = Login(bob, reddot))
			{
				bool fenced = false; // answered after the login's guild sync, which found no request
				// The empty card list makes this a round trip only; both success and error set the
				// flag.
				net.Rpc.Card.AddSeenAsync(new List<CardName>(), r => fenced = true, e => fenced = true);
				net.PumpUntil(() => fenced);
				// Registered only after the fence, so the mark can come only from the inbox
				// message and not from the login sync.
				GameSystem.RegisterModule(new GuildHandlerModule());
				alice.RequestJoinGuild("guild_1");
				net.PumpUntil(() => reddot.GetContentStatus(IndicatorData.GuildJoinRequest));
			}
		}
	}
}
