using System;
using ClientMV;
using ClientMV.Data;
using GameServer;
using IxmeZa;
using Melvezo;
using SELRINOR.Network;
using Tests.Network;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.StandIn;
using UnityEngine.UI;
using Xunit;
using Assert = Xunit.Assert;

namespace Tests.Boot
{
	// Faults found sweeping the tutorials.
	[Collection("Engine")]
	public class TutorialSweepTest
	{
		/// <summary>
		/// Records the state current when each switch completes.
		/// </summary>
		private class Listener : Module
		{
			public MVStateModule.State Switched;
			[Handler] private void On(MVStateModule.StateSwitchComplete msg) { Switched = GameSystem.FindModule<MVStateModule>().CurrentState; }
		}

		/// <summary>
		/// Each pump ends the frame and steps the engine before checking.
		/// </summary>
		private static void Step(Connected net, Func<bool> done)
		{
			net.PumpUntil(() => { GameSystem.EndFrame(); EngineLoop.Step(); return done(); });
		}

		// TutorialModule.HideBackButton keeps the back buttons hidden (the world map's scene lock, the stage start popup's
		// close button, the Escape key) until the step TutorialConstants.SHOW_BACKBUTTON_KEY, "Introduce_DeckEditor", is
		// cleared; Data/Tutorial held no such step, so they stayed hidden for every user. A user past the campaign's step
		// goes to the deck editor (the bottom menu's DeckEditor button): its step shows a guide message, the click on it
		// clears the step, saved to the account, and the back buttons come.
		[Fact]
		public void TheDeckEditorsStepClearedShowsTheBackButtons()
		{
			EngineLoop.Start("TutorialSweepTest", "StartScene");
			BundleResources.LocalPath = AppDomain.CurrentDomain.BaseDirectory;
			DB.PreAssetBundleInit();
			DB.PostAssetBundleInit();
			var user = new UserState(7, "tester", 3);
			long now = DateTimeOffset.UtcNow.ToUnixTimeSeconds();
			user.Document.Add(UserState.StageTypeId, "story", null, "100002", "100002", now, now, "100002");
			// A comma-terminated list: the campaign's step is cleared, the deck editor's is not.
			user.SetTutorialProgress("Introduce_Campaign,");
			var data = new ServerDataModule();
			var seen = new Listener();
			using (var net = new Connected(user, data, new LoginModule(), new PlayerPrefsModule(), new StoryHistoryModule(), new MVSceneLoadModule(), new MVStateModule(), seen))
			{
				net.PumpUntil(() => data.User != null);
				// The login is kept so FinishLogin can run after the modules below are registered.
				LoginModule.LoginRequest login = TutorialTest.Login(net);

				SceneManager.sceneLoaded += StartFlowTest.AddSceneObjects;
				SceneManager.LoadScene("MainUI");
				Step(net, () => SceneManager.GetSceneByName("MainUI").IsValid());
				SceneManager.sceneLoaded -= StartFlowTest.AddSceneObjects;
				// Registered after MainUI has loaded, as TutorialModule looks up its UITutorial
				// object.
				GameSystem.RegisterModule(new MainUIModule());
				var tutorial = new TutorialModule();
				GameSystem.RegisterModule(tutorial);
				login.FinishLogin();
				// Precondition: the back buttons are hidden before the deck editor's step.
				Assert.True(tutorial.HideBackButton());

				GameSystem.Dispatch(new MVUIInputModule.MVUIClick(), "MainMenu/DeckEditor");
				Step(net, () => seen.Switched == MVStateModule.State.DeckEditor);
				// UpperInputBlock is one of the children AddSceneObjects gave UITutorial.
				var block = GameObject.Find("UITutorial").transform.Find("UpperInputBlock").gameObject;
				Step(net, () => block.activeSelf);
				block.GetComponent<Button>().onClick.Invoke();
				// The cleared step is appended with its trailing comma.
				Step(net, () => data.User.Account.TryRead().tutorialProgress == "Introduce_Campaign,Introduce_DeckEditor,");

				Assert.False(tutorial.HideBackButton());
				Assert.False(tutorial.IsOnTutorial);
			}
		}

		// UnlockController (registered by StartSceneModule) reads Data/UnlockData, which did not ship: each of its handlers
		// threw, so no unlock query was answered and the battle screen showed random PvP and the trial as locked. With the
		// table (no feature locked by level or story) the query is answered.
		[Fact]
		public void TheUnlockQueryIsAnswered()
		{
			EngineLoop.Start("TutorialSweepTest", "StartScene");
			BundleResources.LocalPath = AppDomain.CurrentDomain.BaseDirectory;
			DB.PreAssetBundleInit();
			DB.PostAssetBundleInit();
			// Only these modules are registered besides UnlockController, with no Boot.
			GameSystem.Initialize();
			GameSystem.RegisterModule(new PlayerPrefsModule());
			GameSystem.RegisterModule(new StoryHistoryModule());
			GameSystem.RegisterModule(new UserLevelDataModule());
			GameSystem.RegisterModule(new ClientMV.Unlock.UnlockController());
			var query = new UnlockMessage.IsAvailableProgressQuery("Matching", false);
			// Query() true means the query was answered at all; IsAvailable is its answer.
			Assert.True(query.Query() && query.IsAvailable);
			// Cleared so later tests in the collection start with no modules.
			GameSystem.Cleanup();
			EngineLoop.Quit();
		}
}
}
