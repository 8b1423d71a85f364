using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Threading;
using ClientMV.Connect;
using DrasaBex;
using GameServer;
using Melvezo;
using SELRINOR.Network;
using Xunit;
using Assert = Xunit.Assert;

namespace Tests.Network
{
	// The game's RPC (the base RPCModule builds on) over a SilvervineConnection to the game-server stand-in on 127.0.0.1,
	// made with the argument RPCModule.CreateConnection makes; pumped as RPCModule.Update and the frame loop do.
	// (RPCModule itself stays out of the build until Inbox builds.)
	internal class Connected : IDisposable
	{
		public readonly Server Server = new Server(0);
		public readonly Router Router;
		public readonly RPC Rpc;
		private readonly SilvervineConnection connection;

		// modules: registered before connecting, as the bootstrap registers them before the start scene connects
		public Connected(UserState user, params IModule[] modules)
		{
			Router = new Router(Server, user);
			GameSystem.Cleanup();
			GameSystem.Initialize();
			foreach (IModule module in modules)
			{
				GameSystem.RegisterModule(module);
			}
			var arg = new ConnectionArgument
			{
				ServerEndpoint = Server.Endpoint,
				GameName = "ProjectMV",
				ConnectTimeoutMS = new int[] { 2000, 3000, 5000 },
				LoginParameters = new Dictionary<string, string>(),
			};
			connection = new SilvervineConnection(arg, false, (error, code) => Assert.Fail("connection error " + error + " " + code), msg => { });
			Rpc = new RPC(connection);
			PumpUntil(() => connection.State == Connection.State.ConnectionEstablished);
		}

		public void PumpUntil(Func<bool> done)
		{
			var watch = Stopwatch.StartNew();
			while (!done())
			{
				Assert.True(watch.ElapsedMilliseconds < 5000, "timed out in state " + connection?.State);
				Rpc.PerformIO();
				GameSystem.Update();
				Thread.Sleep(1);
			}
		}

		public void Dispose()
		{
			GameSystem.UnregisterAllModules();
			GameSystem.Cleanup();
			Server.Dispose();
		}
	}
}
