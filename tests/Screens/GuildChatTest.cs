using System;
using System.Collections.Generic;
using System.Linq;
using ClientMV;
using EvtaRel;
using GameServer;
using SELRINOR.Network;
using Tests.Network;
using Xunit;

namespace Tests.Screens
{
	// The guild chat as the guild screen (GuildChatUIModule) calls GuildChatModule: it reads the recent items first and
	// sends with the last index it read. Members of one guild on the game-server stand-in, each logging in in turn.
	[Collection("Engine")]
	public class GuildChatTest
	{
		private const string Card = "IronManModel38TonyStark";
		private readonly World world = new World();
		private readonly UserState alice;
		private readonly UserState bob;

		// alice leads guild_1; bob's join is the chat's first item
		public GuildChatTest()
		{
			alice = new UserState(1, "alice", 5, world);
			bob = new UserState(2, "bob", 5, world);
			world.AddGuild("guild_1", "Knights", alice);
			bob.RequestJoinGuild("guild_1");
			alice.AcceptJoinGuild("bob");
			// The world's request size for the card is set before any member asks for it, since
			// both card request tests ask for this card.
			world.CardRequestSizes[Card] = 10;
		}

		private static void LoggedIn(UserState user, Action<Connected, GuildChatModule, ServerDataModule> job)
		{
			var data = new ServerDataModule();
			var chat = new GuildChatModule();
			using (var net = new Connected(user, data, new PlayerPrefsModule(), new GuildModule(), chat))
			{
				net.PumpUntil(() => data.User != null);
				job(net, chat, data);
			}
		}

		private static List<GuildChatItem> Recent(Connected net, GuildChatModule chat)
		{
			List<GuildChatItem> items = null;
			// Passing Assert.Fail as the error callback makes a refused read end the test at once
			// rather than time out in the pump.
			chat.ReadRecentChatItems(null, ret => items = ret, Assert.Fail);
			net.PumpUntil(() => items != null);
			return items;
		}

		private void AddCard(UserState user, int extra)
		{
			long now = DateTimeOffset.UtcNow.ToUnixTimeSeconds();
			// Only the extra copies vary between tests; level stays 1 and both times are the
			// current second.
			user.Document.Add(UserState.CardTypeId, Card, 1, extra, now, now); // CardRow: level, extra, times
		}

		// and a member logged in is told of the next one (InboxType.Chat) while another member sends it
		[Fact]
		public void AMessageSentByOneMemberIsReadByAnother()
		{
			LoggedIn(bob, (net, chat, data) =>
			{
				List<GuildChatItem> items = null;
				// Sending after the last item read means the answer holds just the new message,
				// which is why it is asserted to be single.
				chat.SendChatMessage(Recent(net, chat).Last().Index, "hello", ret => items = ret, Assert.Fail);
				net.PumpUntil(() => items != null);
				Assert.Equal("hello", Assert.IsType<ChatItemMessage>(Assert.Single(items)).Message);
			});
			LoggedIn(alice, (net, chat, data) =>
			{
				var message = Assert.IsType<ChatItemMessage>(Recent(net, chat).Last());
				Assert.Equal(new object[] { 2L, "bob", "hello" }, new object[] { message.UserId, message.UserName, message.Message });
				Assert.True(DateTime.UtcNow - message.Time.ToDateTime(DrasaBex.Timezone.UTC) < TimeSpan.FromMinutes(1));
				bob.SendChatMessage(message.Index, "again");
				// Bob sends on the server side, so alice's index can advance only through the
				// notice her connection receives, one past the item she read.
				net.PumpUntil(() => chat.LastChatIndex == message.Index + 1);
			});
		}

		[Fact]
		public void ACardRequestDonatedByAnotherMemberMovesOneCopy()
		{
			AddCard(alice, 0);
			// Alice starts with no spare copy and bob with 2, so one donation leaves each at 1.
			AddCard(bob, 2);
			LoggedIn(alice, (net, chat, data) =>
			{
				List<GuildChatItem> items = null;
				chat.RequestCard(Recent(net, chat).Last().Index, CardName.FromRawValue(Card), ret => items = ret, Assert.Fail);
				net.PumpUntil(() => items != null);
			});
			LoggedIn(bob, (net, chat, data) =>
			{
				var request = Recent(net, chat).OfType<ChatItemCardRequest>().Single();
				bool donated = false;
				chat.DonateCard(request.Index, request.Index, request.UserId, (items, rewards) => donated = true, Assert.Fail);
				net.PumpUntil(() => donated);
				Assert.Equal(1, data.User.Card.ReadByKey(CardName.FromRawValue(Card)).extra);
			});
			LoggedIn(alice, (net, chat, data) =>
			{
				Assert.Equal(1, data.User.Card.ReadByKey(CardName.FromRawValue(Card)).extra);
				// The request's count shows the one copy received.
				Assert.Equal(1, Recent(net, chat).OfType<ChatItemCardRequest>().Single().Count);
				// the donors, as the guild screen's donation popup asks for them
				var donors = new GuildModule.RequestUnreadRecievedDonationList();
				donors.Request(null);
				net.PumpUntil(() => donors.DonationUsers != null);
				Assert.Equal(("bob", 1), (donors.DonationUsers.Single().UserName, donors.DonationUsers.Single().DonationCount));
			});
		}

		[Fact]
		public void AMemberWithoutASpareCopyCannotDonate()
		{
			AddCard(alice, 0);
			AddCard(bob, 0);
			// The request is made on the server side with index 0, so bob finds it waiting when he
			// logs in.
			alice.RequestCard(0, Card);
			LoggedIn(bob, (net, chat, data) =>
			{
				var request = Recent(net, chat).OfType<ChatItemCardRequest>().Single();
				string failed = null;
				chat.DonateCard(request.Index, request.Index, request.UserId, (items, rewards) => Assert.Fail("donated"), reason => failed = reason);
				net.PumpUntil(() => failed != null);
				// Bob holds no extra copy; only the reason's start is checked.
				Assert.StartsWith("NOT_ENOUGH_CARD", failed);
				Assert.Equal(0, data.User.Card.ReadByKey(CardName.FromRawValue(Card)).extra);
			});
		}
	}
}
