/*
 * Round trips through RPCModule against a local game server. Each test opens a Connected session
 * for a user with one deck, sends a request or has the Router push an inbox message, pumps until a
 * callback or handler fires, and then checks what arrived.
 */
using System.Collections.Generic;
using ClientMV;
using ClientMV.Protocol;
using GameServer;
using Melvezo;
using Xunit;

namespace Tests.Network
{
	[Collection("Engine")]
	public class RpcTests
	{
		/// <summary>
		/// A module whose [Handler] method receives dispatched GuildChatMessages; Received stays
		/// null until one arrives, which is what the pump waits for.
		/// </summary>
		private class ChatListener : Module
		{
			public GuildChatMessage Received;

			[Handler]
			private void OnChat(GuildChatMessage msg)
			{
				Received = msg;
			}
		}

		private static UserState UserWithOneDeck()
		{
			var user = new UserState(7, "tester", 3);
			user.AddCard("Card_A", 1);
			user.AddDeck("First", "Leader_A", new List<string> { "Card_A" });
			return user;
		}

		[Fact]
		public void RequestIsAnsweredThroughItsCallback()
		{
			using (var net = new Connected(UserWithOneDeck()))
			{
				Deck_Rename.Ret ret = null;
				net.Rpc.Deck.RenameAsync(0, "Renamed", r => ret = r, e => Assert.Fail(e.msg));
				net.PumpUntil(() => ret != null);

				Assert.Equal("Renamed", ret.userPatch.rowPatches[0].fields[0]);
			}
		}

		[Fact]
		public void RefusedRequestReachesTheErrorCallback()
		{
			using (var net = new Connected(UserWithOneDeck()))
			{
				LogicError error = null;
				// Index 5 names no deck of the one-deck user, so the error callback must receive
				// INVALID_DECK_INDEX and the success callback must not run.
				net.Rpc.Deck.RenameAsync(5, "Renamed", r => Assert.Fail("answered"), e => error = e);
				net.PumpUntil(() => error != null);

				Assert.Equal("INVALID_DECK_INDEX", error.msg);
			}
		}

		[Fact]
		public void InboxMessageFromTheServerIsDispatched()
		{
			var chat = new ChatListener();
			using (var net = new Connected(UserWithOneDeck(), chat))
			{
				net.Router.PushInbox((int)InboxType.Chat, "[{\"ChatIndex\":12,\"Update\":true}]");
				net.PumpUntil(() => chat.Received != null);

				Assert.Equal(12, chat.Received.ChatIndex);
			}
		}
	}
}
