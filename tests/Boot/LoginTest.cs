using System.Collections;
using System.Threading;
using ClientMV;
using GameServer;
using Melvezo;
using SELRINOR.Network;
using UnityEngine.StandIn;
using Xunit;

namespace Tests.Boot
{
	[Collection("Engine")]
	public class LoginTest
	{
		// The boot registers LoginModule and ServerDataModule; RPCModule connects to the game-server stand-in as
		// StartSceneModule.ConnectRPC does (the handshake logs in), and StartSceneModule's LoginRequest, sent from a chore,
		// is answered from the user document the server resyncs into ServerDataModule.
		[Fact]
		public void LoginThroughLoginModuleFillsServerData()
		{
			// Disposing the server ends the test's connection with it.
			using (var server = new Server(0))
			{
				new Router(server, new UserState(7, "tester", 3));
				GameSystem.Cleanup();
				Host.Program.Boot(null);
				EngineLoop.Step();
				Assert.NotNull(GameSystem.FindModule<LoginModule>());

				// The endpoint is set before RPCModule is registered, so the module connects to
				// this server.
				RPCModule.SetServerEndpoint(server.Endpoint);
				GameSystem.RegisterModule(new RPCModule());

				LoginModule.LoginRequest login = null;
				// login stays null until the reply arrives.
				IEnumerator Login()
				{
					var req = new LoginModule.LoginRequest();
					yield return WaitFor.Reply(req);
					login = req;
				}

				Chore chore = Chore.Execute(Login);
				// At most 500 steps with 10 ms sleeps, about 5 s plus step time. If the chore
				// never finishes, login is still null and the next line throws, failing the test.
				for (int i = 0; i < 500 && !chore.IsDone; ++i)
				{
					EngineLoop.Step();
					Thread.Sleep(10);
				}

				Assert.True(login.Success, login.FailReason);
				Assert.Equal(7, login.UserID);
				Assert.Equal("tester", login.UserName);
				Assert.False(login.IsTutorialEnd);
				Assert.True(LoginModule.IsLoggedIn);
				Assert.Equal("tester", GameSystem.FindModule<ServerDataModule>().UserName);
				EngineLoop.Quit();
			}
		}
	}
}
