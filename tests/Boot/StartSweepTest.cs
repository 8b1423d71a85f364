using System.Threading;
using ClientMV;
using GameServer;
using Melvezo;
using SELRINOR.Network;
using Tests.Framework;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.StandIn;
using UnityEngine.UI;
using Xunit;

namespace Tests.Boot
{
	// The start's sweep: faults found on the start's paths, each mended and checked here.
	[Collection("Engine")]
	public class StartSweepTest
	{
		private static void StepUntil(System.Func<bool> done)
		{
			for (int i = 0; i < 3000 && !done(); ++i)
			{
				EngineLoop.Step();
				Thread.Sleep(5);
			}
		}

		// A session the server kicks shows NoticeBoardModule's connection-error canvas; its button restarts the game
		// (RestartManager.Restart: SceneManager.LoadScene(0)), whose first scene boots again and starts over to the main menu.
		// The host made the first scene's objects only once, so nothing ran after the restart.
		[Fact]
		public void TheConnectionErrorButtonRestartsTheGameBackToTheMainMenu()
		{
			var user = new UserState(7, "tester", 3);
			long now = System.DateTimeOffset.UtcNow.ToUnixTimeSeconds();
			user.Document.Add(UserState.StageTypeId, "story", null, "100002", "100002", now, now, "100002");
			using (var server = new Server(0))
			{
				new Router(server, user);
				string serverList = "{\"Android\":[{\"GameServer\":\"" + server.Endpoint + "\",\"Open\":true,\"ServerName\":\"Local\"}],\"Ios\":[]}";
				using (var http = new LocalHttpServer(serverList))
				{
					// The build's settings (Config.LoadBuildConfig), which hold as well after the restart
					var config = Host.Program.BuildConfig();
					config.KeyValues.Add(new ConfigAsset.KeyValue("ServerListAddress", http.Url));
					config.KeyValues.Add(new ConfigAsset.KeyValue("UseWaitingLine", "false"));
					GameSystem.Cleanup();
					Host.Program.Boot(null, config);
					SceneManager.sceneLoaded += StartFlowTest.AddSceneObjects;
					StepUntil(() => GameSystem.FindModule<MVStateModule>().CurrentState == MVStateModule.State.MainMenu);

					// The notice board's connection-error canvas, which NoticeBoardModule looks up by path, with its button.
					var errorCanvas = new GameObject("ConnectionErrorCanvas", typeof(Canvas));
					// Parented under NoticeBoardCanvas to match the path NoticeBoardModule looks
					// up.
					errorCanvas.transform.SetParent(new GameObject("NoticeBoardCanvas").transform);
					new GameObject("Button", typeof(Button)).transform.SetParent(errorCanvas.transform);
					// Inactive at first, so activeSelf turning true marks the module showing it.
					errorCanvas.SetActive(false);
					// Session 1 is the program's connection.
					server.Kick(1, DrasaBex.KickReason.Maintenance);
					StepUntil(() => errorCanvas.activeSelf);
					errorCanvas.GetComponentInChildren<Button>().onClick.Invoke();

					// The null check covers the restart, while MVStateModule may not be
					// registered.
					StepUntil(() => GameSystem.FindModule<MVStateModule>()?.CurrentState == MVStateModule.State.MainMenu);
					SceneManager.sceneLoaded -= StartFlowTest.AddSceneObjects;
					// Removed so a later Boot in the collection does not read this test's
					// settings.
					Resources.Folder.Remove(Config.BUILD_CONFIG_RESOURCE_PATH);
					Assert.Equal(MVStateModule.State.MainMenu, GameSystem.FindModule<MVStateModule>()?.CurrentState);
					// Connected after the restart shows the new boot reached the game server
					// again.
					Assert.Equal(DrasaBex.Connection.State.Connected, GameSystem.FindModule<RPCModule>().State);
					EngineLoop.Quit();
				}
			}
		}
	}
}
