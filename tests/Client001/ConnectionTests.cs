/*
 * Drives a connection client through a full session against an in-process server on the loopback
 * address: handshake, echoed game messages, repair after a dropped or closed socket, and a kick.
 * Each test builds the connection in the constructor, starts it through Handshake, then calls
 * PumpUntil. PumpUntil calls PerformIO in a loop until the Events recorder shows the awaited
 * callbacks or state. Events keeps the session id from HandshakeSucceeded, which the server-side
 * DropSocket and Kick calls then target.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Threading;
using DrasaBex;
using GameServer;
using Xunit;
using Assert = Xunit.Assert;

namespace Tests.Client001
{
	// DrasaBex.Connection against the game-server stand-in on 127.0.0.1, pumped as the game's main thread does.
	public class ConnectionTests : IDisposable
	{
		/// <summary>
		/// xUnit builds a new instance per test, so every test gets its own server, recorder and
		/// connection; the connection is created last because it needs the server's endpoint.
		/// </summary>
		private readonly Server server = new Server(0);
		private readonly Events events = new Events();
		private readonly Connection connection;
		/// <summary>
		/// Counts payloads the server handler took; Interlocked here and Volatile.Read in the
		/// assertion keep the count right whichever thread runs the handler.
		/// </summary>
		private int handled;

		public ConnectionTests()
		{
			var arg = new ConnectionArgument();
			arg.ServerEndpoint = server.Endpoint;
			arg.GameName = "ClientMV";
			arg.ConnectTimeoutMS = new int[] { 2000 };
			arg.CommunicationTimeoutMS = 2000;
			arg.LoginParameters["account"] = "tester";
			// The server answers each payload with its bytes reversed; cloning first leaves the
			// array it was given untouched, so {1, 2, 3} is answered with {3, 2, 1}.
			server.Handler = payload =>
			{
				Interlocked.Increment(ref handled);
				var answer = (byte[])payload.Clone();
				Array.Reverse(answer);
				return answer;
			};
			connection = new Connection(arg, events);
		}

		public void Dispose()
		{
			// The connection is disposed before the server it talks to.
			connection.Dispose();
			server.Dispose();
		}

		[Fact]
		public void HandshakeEstablishesTheConnection()
		{
			// Only this test sets a login check; it accepts just the account value the constructor
			// put in the login parameters.
			server.LoginCheck = parameters => parameters.ContainsKey("account") && parameters["account"] == "tester";
			Handshake();
			Assert.Equal(Connection.State.ConnectionEstablished, connection.CurrentState);
			Assert.Equal(new[] { "HandshakeSucceeded" }, events.Log);
		}

		[Fact]
		public void GameLogicMessageIsAnsweredThroughTheCallback()
		{
			Handshake();
			connection.EnqueueGameLogicMessageToServer(new byte[] { 1, 2, 3 });
			PumpUntil(() => events.Received.Count == 1);
			Assert.Equal(new byte[] { 3, 2, 1 }, events.Received[0]);
		}

		[Fact]
		public void DroppedSocketIsRepairedAndUnacknowledgedMessageResent()
		{
			Handshake();
			connection.EnqueueGameLogicMessageToServer(new byte[] { 1 });
			PumpUntil(() => events.Received.Count == 1);

			// Drops the socket of the session recorded at handshake; the next enqueue then has to
			// travel over a repaired session.
			server.DropSocket(events.SessionId);
			connection.EnqueueGameLogicMessageToServer(new byte[] { 4, 5 });
			PumpUntil(() => events.Received.Count == 2);

			Assert.Equal(new byte[] { 5, 4 }, events.Received[1]);
			Assert.Equal(new[] { "HandshakeSucceeded", "SessionRepairStarted", "SessionRepairSucceeded" }, events.Log);
			// One count for {1} and one for {4, 5}: the resend after the repair is not taken
			// twice.
			Assert.Equal(2, Volatile.Read(ref handled)); // a message resent after the repair is taken once
		}

		// a clean close by the server (no reset): the receive gets no bytes, and the repair starts at once
		[Fact]
		public void ConnectionClosedByTheServerIsRepaired()
		{
			Handshake();
			server.Dispose();
			PumpUntil(() => events.Log.Contains("SessionRepairStarted"));
		}

		[Fact]
		public void KickEndsInKicked()
		{
			Handshake();
			server.Kick(events.SessionId, KickReason.Maintenance);
			PumpUntil(() => connection.CurrentState == Connection.State.Kicked);
			Assert.Equal(new[] { "HandshakeSucceeded", "Kicked Maintenance" }, events.Log);
		}

		private void Handshake()
		{
			connection.Start();
			// Returns once the state leaves Handshaking, whether the handshake succeeded or
			// failed; callers assert the outcome themselves.
			PumpUntil(() => connection.CurrentState != Connection.State.Handshaking);
		}

		private void PumpUntil(Func<bool> done)
		{
			var watch = Stopwatch.StartNew();
			while (!done())
			{
				// Fails the test after 5000 ms, naming the current state and the callback log so a
				// hang can be read.
				Assert.True(watch.ElapsedMilliseconds < 5000, "timed out in state " + connection.CurrentState + ": " + string.Join(", ", events.Log));
				connection.PerformIO();
				// Sleeping 1 ms between PerformIO calls keeps the loop from spinning flat out
				// while the sockets work.
				Thread.Sleep(1);
			}
		}

		/// <summary>
		/// Records callbacks in arrival order; the repair callbacks log names only and do not
		/// replace SessionId.
		/// </summary>
		private class Events : IConnectionCallback
		{
			public readonly List<string> Log = new List<string>();
			public readonly List<byte[]> Received = new List<byte[]>();
			public long SessionId;

			public void HandshakeSucceeded(long sessionId) { Log.Add("HandshakeSucceeded"); SessionId = sessionId; }
			public void HandshakeFailed(HandshakeResultCode code) { Log.Add("HandshakeFailed " + code); }
			/// <summary>
			/// ToArray copies the segment's bytes, so the stored message stays as it was after the
			/// callback returns.
			/// </summary>
			public void ReceivedGameLogicMessageFromServer(ArraySegment<byte> data) { Received.Add(data.ToArray()); }
			public void KickedByServer(KickReason reason, Dictionary<string, string> detail) { Log.Add("Kicked " + reason); }
			public void SessionRepairStarted() { Log.Add("SessionRepairStarted"); }
			public void SessionRepairFailed(HandshakeResultCode code) { Log.Add("SessionRepairFailed " + code); }
			public void SessionRepairSucceeded(long newSessionId) { Log.Add("SessionRepairSucceeded"); }
			public void DebugLog(LogLevel lv, string message) { }
		}
	}
}
