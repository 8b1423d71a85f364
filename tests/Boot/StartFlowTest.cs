using System.Threading;
using ClientMV;
using ClientMV.Cutscene;
using GameServer;
using Melvezo;
using Tests.Framework;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.StandIn;
using UnityEngine.UI;
using Xunit;

namespace Tests.Boot
{
	[Collection("Engine")]
	public class StartFlowTest
	{
		private static GameObject Child(GameObject parent, string name, params System.Type[] components)
		{
			var child = new GameObject(name, components);
			child.transform.SetParent(parent.transform);
			return child;
		}

		// Scenes are not written: SoundScene gets the SceneTransition objects, DebugInfo what DebugInfoCanvasController looks up, MainUI the UITutorial object
		// (TutorialBehaviour and its children) that TutorialModule looks up.
		internal static void AddSceneObjects(Scene scene, LoadSceneMode mode)
		{
			// Scenes with other names get nothing added.
			if (scene.name == "SoundScene")
			{
				var transition = new GameObject("SceneTransition", typeof(Canvas));
				var background = Child(transition, "Background", typeof(RawImage));
				foreach (var name in new[] { "PreviousSceneImage", "NextSceneImage", "PreviousSceneImageOnNext" })
					Child(background, name, typeof(RawImage));
				Child(transition, "InputBlock");
				// Kept across later scene loads; objects made for the other scenes are not.
				Object.DontDestroyOnLoad(transition);
			}
			else if (scene.name == "DebugInfo")
			{
				var canvas = new GameObject("DebugInfoCanvas", typeof(Canvas));
				foreach (var name in new[] { "ConstText", "FPSText", "IPText", "BuildTimeText", "LogText" })
					Child(canvas, name, typeof(Text));
				// Content sits under LogScrollView, two levels below the canvas.
				Child(Child(canvas, "LogScrollView"), "Content");
			}
			else if (scene.name == "MainUI")
			{
				var tutorial = new GameObject("UITutorial");
				Child(Child(tutorial, "Spotlight", typeof(Spotlight)), "DebugButton", typeof(Button));
				foreach (var name in new[] { "Container", "MessageBackground", "GuideMessageRoot" })
					Child(tutorial, name);
				Child(Child(tutorial, "GuideMessage"), "Text", typeof(Text));
				foreach (var name in new[] { "InputBlock", "UpperInputBlock", "MessageSkipBlock" })
					Child(tutorial, name, typeof(Button));
				tutorial.AddComponent<TutorialBehaviour>();
			}
		}

		// Boots the program against the game-server stand-in holding the user, steps frames until the start switches state;
		// gives the tutorial module the start registered, if any.
		private static MVStateModule.State Start(UserState user, out JoinBattleLineModule tutorial)
		{
			using (var server = new Server(0))
			{
				new Router(server, user);
				// Only the Android list holds the server, as the host runs as Android; the Ios
				// list is empty.
				string serverList = "{\"Android\":[{\"GameServer\":\"" + server.Endpoint + "\",\"Open\":true,\"ServerName\":\"Local\"}],\"Ios\":[]}";
				using (var http = new LocalHttpServer(serverList))
				{
					// Clears modules left by an earlier test in the collection before booting.
					GameSystem.Cleanup();
					Host.Program.Boot(null);
					// Hooked and configured after Boot but before any frame is stepped.
					SceneManager.sceneLoaded += AddSceneObjects;
					GameSystem.Config.Set("ServerListAddress", http.Url);
					GameSystem.Config.Set("UseWaitingLine", "false");

					MVStateModule state = GameSystem.FindModule<MVStateModule>();
					// At most 3000 steps with at least 5 ms sleep each, about 15 s; stops on the
					// first state other than None.
					for (int i = 0; i < 3000 && state.CurrentState == MVStateModule.State.None; ++i)
					{
						EngineLoop.Step();
						Thread.Sleep(5);
					}

					SceneManager.sceneLoaded -= AddSceneObjects;
					// Checked whatever state was reached: both paths need the login.
					Assert.True(LoginModule.IsLoggedIn);
					// Null when the start did not register the tutorial module.
					tutorial = GameSystem.FindModule<JoinBattleLineModule>();
					// Quits before the using blocks dispose the HTTP and game servers.
					EngineLoop.Quit();
					return state.CurrentState;
				}
			}
		}

		// Past the game-server connection StartSceneModule logs in (LoginModule.LoginRequest, the user document resynced),
		// prepares the asset bundles (the data tables), loads the MainUI sub-scene and, for a user whose campaign is past
		// the tutorial's stages (StoryHistoryModule), with no duel to resume, switches to the main menu.
		[Fact]
		public void StartEndsInTheMainMenuForAUserPastTheTutorial()
		{
			var user = new UserState(7, "tester", 3);
			long now = System.DateTimeOffset.UtcNow.ToUnixTimeSeconds();
			user.Document.Add(UserState.StageTypeId, "story", null, "100002", "100002", now, now, "100002");
			Assert.Equal(MVStateModule.State.MainMenu, Start(user, out JoinBattleLineModule tutorial));
			Assert.Null(tutorial);
		}

		// A new user (no campaign stage finished) starts the tutorial: JoinBattleLineModule is registered, marks the
		// campaign's stages from its progress (CampaignStageDataManager.LoadProgress) and switches to the world map
		// to start the first tutorial stage.
		[Fact]
		public void StartTakesANewUserToTheTutorialsWorldMap()
		{
			Assert.Equal(MVStateModule.State.Worldmap, Start(new UserState(7, "tester", 3), out JoinBattleLineModule tutorial));
			Assert.NotNull(tutorial);
		}
	}
}
