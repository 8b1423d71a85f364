using System.Threading;
using ClientMV;
using GameServer;
using Melvezo;
using SELRINOR.Network;
using Tests.Framework;
using UnityEngine;
using UnityEngine.StandIn;
using UnityEngine.UI;
using Xunit;

namespace Tests.Boot
{
	// Left out of the build by tests/Tests.csproj until StartSceneModule builds (it waits on MVSceneLoadModule, ModalModule,
	// MVStateModule, TutorialModule, JoinBattleLineModule, ...).
	[Collection("Engine")]
	public class StartSceneTest
	{
		// The first scene's objects that StartSceneModule.OnRegistered finds, then the InitialExecution object as the host makes it.
		private static void BootWithStartSceneObjects()
		{
			EngineLoop.Start(Host.Program.ProductName, Host.Program.FirstScene);
			EngineLoop.ExecutionOrder[typeof(InitialExecution)] = InitialExecution.SCRIPT_EXE_ORDER;
			EngineLoop.ExecutionOrder[typeof(LastExecution)] = LastExecution.SCRIPT_EXE_ORDER;
			var infoPanel = new GameObject("InfoPanel");
			var infoText = new GameObject("InfoText");
			infoText.transform.SetParent(infoPanel.transform);
			infoText.AddComponent<Text>();

			var execution = new GameObject("InitialExecution");
			execution.SetActive(false);
			execution.AddComponent<LastExecution>();
			execution.AddComponent<InitialExecution>();
			execution.SetActive(true);
		}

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
					BootWithStartSceneObjects();
					Assert.NotNull(GameSystem.FindModule<StartSceneModule>());
					GameSystem.Config.Set("ServerListAddress", http.Url);
					GameSystem.Config.Set("UseWaitingLine", "false");

					for (int i = 0; i < 500 && (GameSystem.FindModule<RPCModule>() == null || GameSystem.FindModule<RPCModule>().State != DrasaBex.Connection.State.Connected); ++i)
					{
						EngineLoop.Step();
						Thread.Sleep(10);
					}

					Assert.NotNull(GameSystem.FindModule<SoundSceneController>());
					Assert.NotNull(GameSystem.FindModule<DebugInfoCanvasController>());
					Assert.NotNull(GameSystem.FindModule<NoticeBoardModule>());
					Assert.Equal(DrasaBex.Connection.State.Connected, GameSystem.FindModule<RPCModule>().State);
					EngineLoop.Quit();
				}
			}
		}
	}
}
