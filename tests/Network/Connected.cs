using System;
using System.Diagnostics;
using System.Threading;
using DrasaBex;
using GameServer;
using Melvezo;
using SELRINOR.Network;
using Xunit;
using Assert = Xunit.Assert;

namespace Tests.Network
{
	// The game's RPCModule, pointed at the game-server stand-in on 127.0.0.1 and registered as StartSceneModule.ConnectRPC
	// does (SetServerEndpoint, new RPCModule, RegisterModule, wait for the connection); pumped by the frame loop's GameSystem.Update.
	internal class Connected : IDisposable
	{
		public readonly Server Server = new Server(0);
		public readonly Router Router;
		public readonly RPCModule Rpc;

		// modules: registered before connecting, as the bootstrap registers them before the start scene connects
		public Connected(UserState user, params IModule[] modules)
		{
			Router = new Router(Server, user);
			// Cleanup before Initialize, so modules left by an earlier test are gone.
			GameSystem.Cleanup();
			Host.Program.GiveBuildConfig();
			GameSystem.Initialize();
			foreach (IModule module in modules)
			{
				GameSystem.RegisterModule(module);
			}
			// The endpoint is set before the RPCModule is made, the order
			// StartSceneModule.ConnectRPC uses.
			RPCModule.SetServerEndpoint(Server.Endpoint);
			Rpc = new RPCModule();
			GameSystem.RegisterModule(Rpc);
			// The constructor returns only once connected. A timeout or a failed connection fails
			// the test here.
			PumpUntil(() => Rpc.State == Connection.State.Connected);
		}

		// timeoutMS: the wall time a reply may take; a wait that steps frames (DuelStartTest.Frames) gives more
		public void PumpUntil(Func<bool> done, int timeoutMS = 5000)
		{
			var watch = Stopwatch.StartNew();
			while (!done())
			{
				// Each pass checks the deadline and the connection first, naming the state it
				// stuck in.
				Assert.True(watch.ElapsedMilliseconds < timeoutMS, "timed out in state " + Rpc?.State);
				Assert.True(Rpc == null || Rpc.IsValid(), "connection failed in state " + Rpc?.State);
				GameSystem.Update();
				// Yields between frames instead of spinning.
				Thread.Sleep(1);
			}
		}

		public void Dispose()
		{
			// Undoes the constructor, so the next test in the Engine collection starts with no
			// modules and a fresh server.
			GameSystem.UnregisterAllModules();
			GameSystem.Cleanup();
			Server.Dispose();
		}
	}
}
