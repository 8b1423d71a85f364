/*
 * Each test builds one World, makes both users on it, and then opens several connections in turn,
 * one per login. Every login gets a fresh ServerDataModule and a fresh social module, so the
 * second user's view has to be loaded again on login rather than kept in client objects. In the
 * friend test, alice sends a request, and bob sees it, gets the red-dot query and accepts it. In
 * the guild test, alice asks to join bob's guild and bob accepts. A third login as alice then
 * finds her in that guild.
 */
using System.Linq;
using ClientMV;
using GameServer;
using SELRINOR.Network;
using Tests.Network;
using Xunit;

namespace Tests.Screens
{
	// Friends and guilds: two users of one world on the game-server stand-in, each logging in in turn.
	[Collection("Engine")]
	public class SocialTest
	{
		[Fact]
		public void AFriendRequestSentThroughFriendModuleIsAcceptedByTheOtherUser()
		{
			// Both users are made on this single World, which is what lets a request sent in one
			// connection be read in a later one.
			var world = new World();
			var alice = new UserState(1, "alice", 5, world);
			var bob = new UserState(2, "bob", 5, world);

			var data = new ServerDataModule();
			var friend = new FriendModule();
			using (var net = new Connected(alice, data, friend))
			{
				net.PumpUntil(() => data.User != null);
				bool sent = false;
				// Assert.Fail as the failure callback fails the test on any refusal; the success
				// flag is what ends the pump below.
				friend.SendFriendRequest("bob", ok => sent = ok, Assert.Fail);
				net.PumpUntil(() => sent);
				// Exactly one pending request is sent, and it is addressed to bob's id 2.
				Assert.Equal(2, Assert.Single(friend.PullSendRequestList()).userId);
			}

			data = new ServerDataModule();
			friend = new FriendModule();
			using (var net = new Connected(bob, data, friend))
			{
				net.PumpUntil(() => data.User != null);
				Assert.Equal(1, Assert.Single(friend.PullFriendRequestList()).userId);
				// HasFriendRequestQuery is the red-dot check: Query must succeed and also report a
				// pending request.
				var redDot = new HasFriendRequestQuery();
				Assert.True(redDot.Query() && redDot.HasFriendRequest);
				bool accepted = false;
				friend.AcceptFriendRequest("alice", ok => accepted = ok, Assert.Fail);
				net.PumpUntil(() => accepted);

				Assert.Equal(1, Assert.Single(friend.PullFriendList()).userId);
				// After accepting, the request is gone from the request list and alice now sits in
				// the friend list.
				Assert.Empty(friend.PullFriendRequestList());
			}
		}

		[Fact]
		public void AUserJoinsAGuildWhenItsLeaderAcceptsTheRequest()
		{
			var world = new World();
			var alice = new UserState(1, "alice", 5, world);
			var bob = new UserState(2, "bob", 5, world);
			// bob is set up as the guild's owner before any login, so his session is the one that
			// can accept alice.
			world.AddGuild("guild_1", "Knights", bob);

			var data = new ServerDataModule();
			var guild = new GuildModule();
			using (var net = new Connected(alice, data, guild))
			{
				net.PumpUntil(() => data.User != null);
				bool requested = false;
				guild.RequestJoin("guild_1", "hello", () => requested = true, Assert.Fail);
				net.PumpUntil(() => requested);
				Assert.True(guild.HasPendingJoinRequest);
			}

			data = new ServerDataModule();
			guild = new GuildModule();
			using (var net = new Connected(bob, data, guild))
			{
				net.PumpUntil(() => data.User != null);
				bool accepted = false;
				guild.AcceptJoin("alice", caches => accepted = true, Assert.Fail);
				net.PumpUntil(() => accepted);
				// The member order is the owner (2) first, then alice (1) who just joined, and the
				// join request list is emptied.
				Assert.Equal(new long[] { 2, 1 }, guild.Users.Select(u => u.userId));
				Assert.Empty(guild.JoinRequests);
			}

			// A third login as alice checks that her membership lasted beyond bob's session.
			data = new ServerDataModule();
			guild = new GuildModule();
			using (var net = new Connected(alice, data, guild))
			{
				net.PumpUntil(() => data.User != null);
				Assert.True(guild.IsInGuild);
				Assert.Equal("guild_1", guild.CurrentGuildAccount);
			}
		}
	}
}
