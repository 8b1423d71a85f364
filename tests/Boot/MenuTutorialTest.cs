using System;
using System.Collections;
using ClientMV;
using ClientMV.Cutscene;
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
	// The menu tutorial: TutorialModule checks its steps (Data/Tutorial) when a state's scene has loaded; the step
	// Introduce_Campaign (main menu, campaign stages up to 100002 finished) highlights the home menu's campaign button, the
	// player's click on it ends the step, and the cleared keys are saved to the account row (Account.SetTutorialProgress).
	[Collection("Engine")]
	public class MenuTutorialTest
	{
		/// <summary>
		/// Records that a StateSwitchComplete message arrived; Start waits on this.
		/// </summary>
		private class Listener : Module
		{
			public bool Switched;
			[Handler] private void On(MVStateModule.StateSwitchComplete msg) { Switched = true; }
		}

		private static GameObject Child(GameObject parent, string name, params Type[] components)
		{
			var child = new GameObject(name, components);
			child.transform.SetParent(parent.transform);
			return child;
		}

		// Scenes are not written: MainUI's UITutorial (a canvas with TutorialBehaviour, its spotlight's target and dims) and
		// the main menu scene's campaign button the step points at.
		private static void AddSceneObjects(Scene scene, LoadSceneMode mode)
		{
			// The names must match the paths the tests look up, such as
			// UITutorial/Container/Button_Campaign. Other scenes get nothing.
			if (scene.name == "MainUI")
			{
				var tutorial = new GameObject("UITutorial", typeof(RectTransform), typeof(Canvas));
				var spotlight = Child(tutorial, "Spotlight", typeof(Spotlight));
				foreach (var name in new[] { "Target", "Bottom-Left Dim", "Left-Top Dim", "Top-Right Dim", "Right-Bottom Dim" })
					Child(spotlight, name, typeof(RectTransform));
				Child(spotlight, "DebugButton", typeof(Button));
				foreach (var name in new[] { "Container", "MessageBackground", "GuideMessageRoot" })
					Child(tutorial, name);
				Child(Child(tutorial, "GuideMessage"), "Text", typeof(Text));
				foreach (var name in new[] { "InputBlock", "UpperInputBlock", "MessageSkipBlock" })
					Child(tutorial, name, typeof(Button));
				tutorial.AddComponent<TutorialBehaviour>();
			}
			else if (scene.name == "MainMenuScene")
			{
				Child(Child(new GameObject("HomeMenuMap"), "Content"), "Button_Campaign", typeof(Button));
			}
		}

		private static void Step(Connected net, Func<bool> done)
		{
			// Each pump runs GameSystem.EndFrame and one engine step, then checks done.
			net.PumpUntil(() => { GameSystem.EndFrame(); EngineLoop.Step(); return done(); });
		}

		// The start's order for a user past the story tutorial: login asked, the MainUI scene (its UITutorial) loaded and
		// TutorialModule registered, the login finished (LoginSuccessMessage); then the switch to the main menu.
		private static Connected Start(UserState user, out ServerDataModule data)
		{
			EngineLoop.Start("MenuTutorialTest", "StartScene");
			// Bundle resources are read from the test's output directory.
			BundleResources.LocalPath = AppDomain.CurrentDomain.BaseDirectory;
			DB.PreAssetBundleInit();
			DB.PostAssetBundleInit();
			long now = DateTimeOffset.UtcNow.ToUnixTimeSeconds();
			// Adds the finished story stage record that the step's condition needs, stamped with
			// the current Unix time in seconds.
			user.Document.Add(UserState.StageTypeId, "story", null, "100002", "100002", now, now, "100002");
			data = new ServerDataModule();
			var seen = new Listener();
			var net = new Connected(user, data, new LoginModule(), new PlayerPrefsModule(), new StoryHistoryModule(), new MVSceneLoadModule(), new MVStateModule(), seen);
			// An out parameter cannot be captured by a lambda, so a local copy is used.
			var server = data;
			// Waits until the server's resync has filled the user document.
			net.PumpUntil(() => server.User != null);

			LoginModule.LoginRequest login = null;
			IEnumerator Send()
			{
				var req = new LoginModule.LoginRequest();
				yield return WaitFor.Reply(req);
				login = req;
			}
			Chore.Execute(Send);
			net.PumpUntil(() => login != null);

			// Attached before MainUI loads, so the objects exist when the scene does. It is
			// removed after the switch, so later loads, including other tests', do not add them
			// again.
			SceneManager.sceneLoaded += AddSceneObjects;
			SceneManager.LoadScene("MainUI");
			Step(net, () => SceneManager.GetSceneByName("MainUI").IsValid());
			GameSystem.RegisterModule(new MainUIModule());
			// TutorialModule is registered only after MainUI is valid, and the login is finished
			// after that, following the order in the comment above.
			GameSystem.RegisterModule(new TutorialModule());
			login.FinishLogin();

			new MVStateModule.SwitchToState(MVStateModule.State.MainMenu).Dispatch();
			Step(net, () => seen.Switched);
			SceneManager.sceneLoaded -= AddSceneObjects;
			return net;
		}

		// The main menu shows the step (the campaign button brought above the spotlight, into UITutorial's container); the
		// player's click on it clears the step, which the account row then holds, on the server and in the client's copy.
		[Fact]
		public void TheMainMenusStepClearedByTheClickIsSavedToTheAccount()
		{
			var user = new UserState(7, "tester", 3);
			using (var net = Start(user, out ServerDataModule data))
			{
				GameObject button = null;
				// The assignment inside the lambda keeps the button once it appears under
				// UITutorial's container.
				Step(net, () => (button = GameObject.Find("UITutorial/Container/Button_Campaign")) != null);
				Assert.True(GameSystem.FindModule<TutorialModule>().IsPlaying);

				button.GetComponent<Button>().onClick.Invoke();
				// The progress holds each cleared key followed by a comma.
				Step(net, () => data.User.Account.TryRead().tutorialProgress == "Introduce_Campaign,");

				Assert.Equal("Introduce_Campaign,", user.Document.Find(UserState.AccountTypeId, "").Fields[11]);
				Assert.False(GameSystem.FindModule<TutorialModule>().IsOnTutorial);
				// Once the step ends, the button is back under HomeMenuMap/Content.
				Assert.NotNull(GameObject.Find("HomeMenuMap/Content/Button_Campaign"));
			}
		}

		// At the next login the saved progress is read (LoginSuccessMessage): the cleared step does not show again.
		[Fact]
		public void ASavedStepIsNotShownAgainAtTheNextLogin()
		{
			var user = new UserState(7, "tester", 3);
			// The progress is saved before Start, so the login reads it.
			user.SetTutorialProgress("Introduce_Campaign,");
			using (var net = Start(user, out _))
			{
				// Five frames give the step its chance to show. These frames do not pump the
				// connection.
				for (int i = 0; i < 5; ++i)
				{
					GameSystem.Update();
					EngineLoop.Step();
				}

				Assert.Null(GameObject.Find("UITutorial/Container/Button_Campaign"));
				Assert.False(GameSystem.FindModule<TutorialModule>().IsOnTutorial);
				// The repository marks the step cleared from the saved progress.
				Assert.True(DB.TutorialDataRepository.Cleared("Introduce_Campaign"));
			}
		}
	}
}
