using System;
using System.Diagnostics;
using System.Threading;
using ClientMV;
using ClientMV.Data;
using ClientMV.Presentation;
using ClientMV.UI.Modal;
using DrasaBex;
using GameServer;
using IxmeZa;
using Melvezo;
using SELRINOR.Network;
using Tests.Network;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.StandIn;
using Xunit;
using Assert = Xunit.Assert;

namespace Tests.Boot
{
	// The reconnect scene: its ModuleSetup registers ReconnectSceneMainModule, which drops the lost RPCModule,
	// connects a new one, checks the binary version (LoginModule.BinaryVersionCheckRequest), logs in again
	// (LoginModule.LoginRequest) and goes on to the main menu; a version the server no longer takes shows the update dialogue.
	[Collection("Engine")]
	public class ReconnectTest
	{
		/// <summary>
		/// Keeps the description of the last dialogue opened; null means no dialogue was opened.
		/// </summary>
		private class Listener : Module
		{
			public string Dialogue;
			[Handler] private void On(ModalModule.OpenDialogueMessage msg) { Dialogue = msg.Description; }
		}

		/// <summary>
		/// Gives up after 5000 ms without failing, so the caller's asserts decide the outcome.
		/// </summary>
		private static void Pump(Func<bool> done)
		{
			var watch = Stopwatch.StartNew();
			while (!done() && watch.ElapsedMilliseconds < 5000)
			{
				GameSystem.Update();
				GameSystem.EndFrame();
				EngineLoop.Step();
				Thread.Sleep(1);
			}
		}

		// A user past the tutorial, on the main UI, whose connection the server kicked; minimumVersion: the server's, at the reconnection.
		private static MVStateModule Reconnect(int minimumVersion, out Listener seen)
		{
			EngineLoop.Start("ReconnectTest", "StartScene");
			BundleResources.LocalPath = AppDomain.CurrentDomain.BaseDirectory;
			DB.PreAssetBundleInit();
			DB.PostAssetBundleInit();
			var user = new UserState(7, "tester", 3);
			long now = DateTimeOffset.UtcNow.ToUnixTimeSeconds();
			user.Document.Add(UserState.StageTypeId, "story", null, "100002", "100002", now, now, "100002");
			var data = new ServerDataModule();
			var state = new MVStateModule();
			seen = new Listener();
			using (var net = new Connected(user, data, new LoginModule(), new StoryHistoryModule(), new MVSceneLoadModule(), state, new SceneTransition(), seen))
			{
				net.PumpUntil(() => data.User != null);
				// Subscribed before LoadScene so the MainUI objects exist as soon as the scene
				// loads.
				SceneManager.sceneLoaded += StartFlowTest.AddSceneObjects; // the start's MainUI, with the UITutorial TutorialModule looks up
				SceneManager.LoadScene("MainUI");
				net.PumpUntil(() => { EngineLoop.Step(); return GameObject.Find("UITutorial") != null; });
				// Unsubscribed so later scene loads in the collection get no extra objects.
				SceneManager.sceneLoaded -= StartFlowTest.AddSceneObjects;

				net.Server.Kick(1, KickReason.Maintenance); // the first session: the program's connection
				Pump(() => !net.Rpc.IsValid());
				// Set after the kick and before the reconnect scene exists, so the new
				// connection's version check sees the new minimum.
				net.Router.MinimumMajorVersion = minimumVersion;

				var scene = new GameObject("ReconnectScene");
				// ModuleName is set while the object is inactive, so it is in place before the
				// object becomes active.
				scene.SetActive(false);
				scene.AddComponent<ModuleSetup>().ModuleName = "ReconnectSceneMainModule";
				scene.SetActive(true);
				// A lambda cannot capture an out parameter, so the predicate reads this local
				// copy.
				Listener listener = seen;
				// Stops on either outcome: a state switch (login went on) or a dialogue (version
				// refused).
				Pump(() => state.CurrentState != MVStateModule.State.None || listener.Dialogue != null);
				// A different RPCModule instance is registered, so the lost one was replaced
				// rather than reused.
				Assert.NotSame(net.Rpc, GameSystem.FindModule<RPCModule>());
				return state;
			}
		}

		[Fact]
		public void ALostConnectionIsReconnectedAndLoggedInAgainToTheMainMenu()
		{
			Assert.Equal(MVStateModule.State.MainMenu, Reconnect(1, out Listener seen).CurrentState);
			Assert.Null(seen.Dialogue);
		}

		// The server, back from its maintenance, takes only the next version: no login, the update dialogue instead.
		[Fact]
		public void AVersionNoLongerTakenShowsTheUpdateDialogueInstead()
		{
			// None means no state switch happened.
			Assert.Equal(MVStateModule.State.None, Reconnect(2, out Listener seen).CurrentState);
			Assert.Equal(DB.LocalizationDataRepository.TranslateText("Text/Popup/VersionCheck/Description"), seen.Dialogue);
		}
	}
}
