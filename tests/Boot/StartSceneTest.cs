using System.Threading;
using ClientMV;
using GameServer;
using Melvezo;
using SELRINOR.Network;
using Tests.Framework;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.StandIn;
using Xunit;

namespace Tests.Boot
{
	[Collection("Engine")]
	public class StartSceneTest
	{
		// Boot reaches StartSceneModule (the bootstrap registers it last); its loading steps load the sound and debug
		// sub-scenes, read the server list at ServerListAddress, register NoticeBoardModule and connect RPCModule to the
		// one listed game server.
		[Fact]
		public void BootRunsStartSceneLoadingStepsUpToTheGameServer()
		{
			using (var server = new Server(0))
			{
				new Router(server, new UserState(7, "tester", 3));
				string serverList = "{\"Android\":[{\"GameServer\":\"" + server.Endpoint + "\",\"Open\":true,\"ServerName\":\"Local\"}],\"Ios\":[]}";
				using (var http = new LocalHttpServer(serverList))
				{
					GameSystem.Cleanup();
					// Scenes are not written: the sub-scenes get the objects their controllers look up.
					Host.Program.Boot(null);
					// Hooked after Boot and before the first step, when the sub-scenes load.
					SceneManager.sceneLoaded += StartFlowTest.AddSceneObjects;
					// Boot alone registers it, before any frame is stepped.
					Assert.NotNull(GameSystem.FindModule<StartSceneModule>());
					GameSystem.Config.Set("ServerListAddress", http.Url);
					GameSystem.Config.Set("UseWaitingLine", "false");

					// At most 500 steps of at least 10 ms; FindModule returns null until RPCModule
					// is registered.
					for (int i = 0; i < 500 && (GameSystem.FindModule<RPCModule>() == null || GameSystem.FindModule<RPCModule>().State != DrasaBex.Connection.State.Connected); ++i)
					{
						EngineLoop.Step();
						Thread.Sleep(10);
					}

					Assert.NotNull(GameSystem.FindModule<SoundSceneController>());
					Assert.NotNull(GameSystem.FindModule<DebugInfoCanvasController>());
					Assert.NotNull(GameSystem.FindModule<NoticeBoardModule>());
					Assert.Equal(DrasaBex.Connection.State.Connected, GameSystem.FindModule<RPCModule>().State);
					// Unsubscribed so later scene loads in the collection get no extra objects.
					SceneManager.sceneLoaded -= StartFlowTest.AddSceneObjects;
					EngineLoop.Quit();
				}
			}
		}
	}
}
