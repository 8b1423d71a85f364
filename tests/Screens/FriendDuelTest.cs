using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using System.Threading;
using ClientMV;
using ClientMV.Data;
using ClientMV.ReddotIndicator;
using ClientMV.UI.Friend;
using ClientMV.UI.Modal;
using DrasaBex;
using EvtaRel;
using EvtaRel.Data;
using EvtaRel.Duel;
using EvtaRel.Duel.AI;
using GameServer;
using IxmeZa;
using Melvezo;
using Newtonsoft.Json.Linq;
using SELRINOR.Network;
using Tests.Network;
using Xunit;
using Assert = Xunit.Assert;
using DuelType = EvtaRel.Duel.DuelType;
using Leader = EvtaRel.Duel.Leader;

namespace Tests.Screens
{
	// Friend duels between two friends of the game-server stand-in's world: one plays on the game's client (FriendUIModule's
	// duel entry, DuelRequestModule's invitation popup), the other is online on its own connection and acts on the server.
	[Collection("Engine")]
	public class FriendDuelTest
	{
		/// <summary>
		/// Keeps what bob's or alice's client dispatches. The deck popup is answered at once, so an
		/// accepted invitation goes on without a screen.
		/// </summary>
		private class Listener : Module
		{
			public ModalModule.OpenDialogueMessage Dialogue;
			public MVStateModule.SwitchToPvP Started;
			public DuelRequestPopup.RejectDuel Rejected;
			public ModalModule.OpenDuelRequestPopup Waiting;

			[Handler]
			private void On(ModalModule.OpenDeckSelectPopup msg) { msg.OnClickSelect(); }

			[Handler]
			private void On(ModalModule.OpenDialogueMessage msg) { Dialogue = msg; }

			[Handler]
			private void On(MVStateModule.SwitchToPvP msg) { Started = msg; }

			[Handler]
			private void On(DuelRequestPopup.RejectDuel msg) { Rejected = msg; }

			[Handler]
			private void On(ModalModule.OpenDuelRequestPopup msg) { Waiting = msg; }
		}

		// A user logged in on a connection of its own (001's Connection to its router's server), keeping the inbox messages.
		internal class Online : IConnectionCallback, IDisposable
		{
			private readonly Server server = new Server(0);
			private readonly Connection connection;
			public readonly List<JObject> Inbox = new List<JObject>();
			private readonly Dictionary<int, JObject> replies = new Dictionary<int, JObject>();
			private bool loggedIn;

			public Online(UserState user)
			{
				new Router(server, user);
				var arg = new ConnectionArgument { ServerEndpoint = server.Endpoint, GameName = "ProjectMV", ConnectTimeoutMS = new[] { 2000 } };
				connection = new Connection(arg, this);
				connection.Start();
				// The constructor returns only once the handshake succeeded and the world lists
				// the user online, so pushes sent right after reach this connection.
				Pump(() => loggedIn && user.World.IsOnline(user));
			}

			/// <summary>
			/// A pump condition that does one round of I/O and says whether a message waits,
			/// without taking it.
			/// </summary>
			public bool Arrived()
			{
				connection.PerformIO();
				return Inbox.Count > 0;
			}

			// the next inbox message's text, of the type given
			public string Received(ClientMV.Protocol.InboxType type)
			{
				// Waits up to 5 s. Messages are taken in arrival order, and a different type fails
				// the test.
				Pump(() => Inbox.Count > 0);
				JObject inbox = Inbox[0];
				Inbox.RemoveAt(0);
				Assert.Equal((int)type, inbox.Value<int>("type"));
				return inbox.Value<string>("msg");
			}

			// a request as the game's client sends it ({"id","category","method","arg"}), pumped until answered: its ret
			public JObject Call(string category, string method, JObject arg)
			{
				// Entries are never removed, so ids run 1, 2, 3… A null entry marks a call that is
				// still waiting for its reply.
				int id = replies.Count + 1;
				replies[id] = null;
				connection.EnqueueGameLogicMessageToServer(System.Text.Encoding.UTF8.GetBytes(new JObject { ["id"] = id, ["category"] = category, ["method"] = method, ["arg"] = arg }.ToString()));
				Pump(() => replies[id] != null);
				Assert.Null(replies[id]["error"]);
				return (JObject)replies[id]["ret"];
			}

			/// <summary>
			/// Polls I/O about every millisecond until done holds, and fails the test after 5000
			/// ms.
			/// </summary>
			private void Pump(Func<bool> done)
			{
				var watch = Stopwatch.StartNew();
				while (!done())
				{
					Assert.True(watch.ElapsedMilliseconds < 5000, "timed out");
					connection.PerformIO();
					Thread.Sleep(1);
				}
			}

			public void ReceivedGameLogicMessageFromServer(ArraySegment<byte> data)
			{
				JObject message = JObject.Parse(System.Text.Encoding.UTF8.GetString(data.ToArray()));
				// Messages with an "inbox" key are pushes, and messages with an "id" answer a
				// Call. Anything else is dropped.
				if (message["inbox"] != null)
				{
					Inbox.Add((JObject)message["inbox"]);
				}
				else if (message["id"] != null)
				{
					replies[message.Value<int>("id")] = message;
				}
			}

			public void HandshakeSucceeded(long sessionId) { loggedIn = true; }
			public void HandshakeFailed(HandshakeResultCode code) { }
			public void KickedByServer(KickReason reason, Dictionary<string, string> detail) { }
			public void SessionRepairStarted() { }
			public void SessionRepairFailed(HandshakeResultCode code) { }
			public void SessionRepairSucceeded(long newSessionId) { }
			public void DebugLog(DrasaBex.LogLevel lv, string message) { }

			public void Dispose()
			{
				connection.Dispose();
				server.Dispose();
			}
		}

		/// <summary>
		/// The one world shared by both users and their servers: who is online, invitations, and
		/// the duel a room is given.
		/// </summary>
		private readonly World world = new World();
		private readonly UserState alice;
		private readonly UserState bob;

		// alice and bob are friends, each with one deck
		public FriendDuelTest()
		{
			BundleResources.LocalPath = AppDomain.CurrentDomain.BaseDirectory;
			DB.PreAssetBundleInit();
			DB.PostAssetBundleInit();
			alice = new UserState(1, "alice", 5, world);
			bob = new UserState(2, "bob", 5, world);
			foreach (UserState user in new[] { alice, bob })
			{
				user.AddCard("SpiderManPeterParker", 1);
				user.AddDeck("Deck 1", "PlayerMale01", Enumerable.Repeat("SpiderManPeterParker", 10).ToList());
			}
			alice.InviteFriend("bob");
			bob.AcceptFriend("alice");
		}

		/// <summary>
		/// Runs job while user is logged in on the client. The session closes when job returns, so
		/// checks on the client belong inside job.
		/// </summary>
		private static void LoggedIn(UserState user, Listener listener, Action<Connected> job)
		{
			var data = new ServerDataModule();
			using (var net = new Connected(user, data, new PlayerPrefsModule(), new CardModule(), new DeckModule(), new UserLevelDataModule(),
				new ReddotIndicatorModule(), new MVStateModule(), new DuelRequestModule(), new FriendUIModule(), listener))
			{
				net.PumpUntil(() => data.User != null);
				job(net);
			}
		}

		// the duel the server's rules would set up for the friends' room
		private void SetUpDuel(DuelType duelType)
		{
			// Only the tests that reach a started duel set this.
			world.PvpDuel = SerializedDuel(duelType);
		}

		// a room's serialized duel of the type, as the server's rules would set it up
		internal static string SerializedDuel(DuelType type)
		{
			var deck = new DeckInfo("Deck 1", "PlayerMale01", Enumerable.Repeat(new CardInfo("SpiderManPeterParker", 1), 10).ToList());
			var parameter = new DuelParameter(type, PlayerNo.Player1, new[] { new Leader("PlayerMale01", 1000, false), new Leader("PlayerMale01", 1000, false) },
				new[] { 1000, 1000 }, new[] { 1000, 1000 }, new[] { 5, 5 }, new[] { deck, deck },
				new[] { AIMode.Disable, AIMode.Disable }, new[] { new AIScore(), new AIScore() }, 0, new[] { 1, 1 }, 0, new List<int> { 60 }, false);
			var enhance = new CardLevelEnhanceTable(DB.CardLevelEnhanceDataRepository.EnhanceTable);
			var fragments = new TurnByCosmicFragmentTable(DB.CosmicFragmentDropRatioDataRepository.Table);
			// Blitz types are built as BlitzDuel with the blitz trigger table, and others as Duel
			// with the plain one.
			return (type.IsBlitzMode()
				? new BlitzDuel(parameter, DB.CardDataRepository, DB.BlitzTriggerDataRepository, DB.SynergyDataRepository, enhance, fragments, new BattleConfigData(), null)
				: new EvtaRel.Duel.Duel(parameter, DB.CardDataRepository, DB.TriggerDataRepository, DB.SynergyDataRepository, enhance, fragments, new BattleConfigData(), null)).Serialize();
		}

		// alice invites bob, whose client asks him (the invitation popup); he accepts with his deck and both get the room:
		// his client switches to the friend duel as player B, alice's connection is told with the same room.
		[Fact]
		public void AnInvitationAcceptedByTheFriendGivesBothTheRoom()
		{
			SetUpDuel(DuelType.FriendPVP);
			var listener = new Listener();
			using (var inviter = new Online(alice))
			{
				LoggedIn(bob, listener, net =>
				{
					// Sent on the server side from alice's state. Her Online connection only
					// receives the answer.
					alice.InviteDuel(bob.UserId, 0);
					net.PumpUntil(() => listener.Dialogue != null);
					// Confirming the dialogue accepts. The deck popup that follows is answered by
					// the listener.
					listener.Dialogue.OnConfirmAction();
					net.PumpUntil(() => listener.Started != null);
				});
				// Read after bob's session has closed. The acceptance waits on alice's connection
				// until it is pumped.
				var accepted = Assert.IsType<FriendPVPAcceptedMessage>(FriendPVPMessage.Parse(inviter.Received(ClientMV.Protocol.InboxType.FriendPVP)));
				// The inviter alice (1) is player A and bob (2) is player B, so bob plays as
				// Player2.
				Assert.Equal(new[] { 1L, 2L }, new[] { accepted.RoomInfo.playerA.userId, accepted.RoomInfo.playerB.userId });
			}
			Assert.Equal(DuelType.FriendPVP, listener.Started.Duel.DuelType);
			Assert.Equal(PlayerNo.Player2, listener.Started.DuelParameter.MyPlayerNo);
		}

		// alice invites from the friend list; bob, told on his connection, rejects: alice's client shows the rejection
		[Fact]
		public void ARejectionReachesTheInviter()
		{
			var listener = new Listener();
			using (var invited = new Online(bob))
			{
				LoggedIn(alice, listener, net =>
				{
					// The friend list's duel button. alice's client then shows the waiting popup.
					new FriendUIModule.FriendDuelRequest { UserID = bob.UserId }.Dispatch();
					net.PumpUntil(() => listener.Waiting != null);
					Assert.Equal("alice", Assert.IsType<FriendPVPInvitedMessage>(FriendPVPMessage.Parse(invited.Received(ClientMV.Protocol.InboxType.FriendPVP))).Name);
					// bob answers on the server side. alice's client must then dispatch
					// RejectDuel.
					bob.RejectDuel(alice.UserId);
					net.PumpUntil(() => listener.Rejected != null);
				});
			}
		}

		// a friend who is not logged in can't be invited, and no invitation is left open
		[Fact]
		public void AFriendOfflineIsNotInvited()
		{
			LoggedIn(alice, new Listener(), net =>
			{
				string failed = null;
				// bob has no Online connection here, so he isn't online, and the success callback
				// fails the test.
				GameSystem.FindModule<DuelRequestModule>().SendDuelRequest(bob.UserId, ok => Assert.Fail("invited"), reason => failed = reason);
				net.PumpUntil(() => failed != null);
				Assert.Equal("TARGET_NOT_ONLINE", failed);
			});
			// Checked after the session: the refused request left no invitation open.
			Assert.Empty(world.DuelInvitations);
		}

		// alice cancels (the waiting popup's cancel) after bob's client asked him: bob's client takes the notice without a
		// fault, and his accept is refused and shown as failed
		[Fact]
		public void ACanceledInvitationCannotBeAccepted()
		{
			var listener = new Listener();
			var faults = new List<string>();
			// Only exceptions are kept. They are checked after the session, so a fault in bob's
			// client on the canceled invitation fails the test.
			UnityEngine.Application.LogCallback record = (text, stack, type) => { if (type == UnityEngine.LogType.Exception) faults.Add(text); };
			UnityEngine.Application.logMessageReceived += record;
			using (new Online(alice))
			{
				LoggedIn(bob, listener, net =>
				{
					alice.InviteDuel(bob.UserId, 0);
					net.PumpUntil(() => listener.Dialogue != null);
					ModalModule.OpenDialogueMessage invitation = listener.Dialogue;
					// Canceled before bob confirms, so his accept reaches the server after the
					// invitation is gone.
					alice.CancelDuelInvitation();
					invitation.OnConfirmAction();
					// The next dialogue is the failure notice, which has no cancel action.
					net.PumpUntil(() => listener.Dialogue != invitation);
					Assert.Null(listener.Dialogue.OnCancelAction);
				});
			}
			UnityEngine.Application.logMessageReceived -= record;
			Assert.Empty(faults);
			Assert.Null(listener.Started);
		}

		// the battle menu's instant duel (RandomPVPQueueModule): alice waits and is matched with bob, who waits already;
		// both confirm and alice's client switches to the duel of the room both get
		[Fact]
		public void TwoWaitingUsersAreMatchedAndStartOnceBothConfirm()
		{
			SetUpDuel(DuelType.RandomPVP);
			var listener = new Listener();
			using (var other = new Online(bob))
			{
				// bob waits first, so alice's wait finds him.
				bob.WaitInstantPVP(0);
				LoggedIn(alice, listener, net =>
				{
					var queue = new RandomPVPQueueModule();
					// Registered by hand, since LoggedIn doesn't add it.
					GameSystem.RegisterModule(queue);
					queue.SwitchToWaitState();
					// alice's client is pumped while bob's connection is polled, since the match
					// is told to bob.
					net.PumpUntil(other.Arrived);
					Assert.IsType<PVPMatchFoundMessage>(PVPMatchMessage.Parse(other.Received(ClientMV.Protocol.InboxType.PVPMatch)));
					// bob confirms on the server side. The room starts only once both have
					// confirmed.
					bob.ConfirmInstantPVP();
					net.PumpUntil(() => listener.Started != null);
				});
				var start = Assert.IsType<PVPMatchStartMessage>(PVPMatchMessage.Parse(other.Received(ClientMV.Protocol.InboxType.PVPMatch)));
				// The one who waited first, bob (2), is player A, so alice plays as Player2.
				Assert.Equal(new[] { 2L, 1L }, new[] { start.RoomInfo.playerA.userId, start.RoomInfo.playerB.userId });
			}
			Assert.Equal(DuelType.RandomPVP, listener.Started.Duel.DuelType);
			Assert.Equal(PlayerNo.Player2, listener.Started.DuelParameter.MyPlayerNo);
		}
	}
}
