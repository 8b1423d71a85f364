using System;
using ClientMV;
using ClientMV.Data;
using ClientMV.UI;
using ClientMV.UI.StateSelector;
using GameServer;
using IxmeZa;
using Melvezo;
using SELRINOR.Network;
using Tests.Network;
using UnityEngine;
using UnityEngine.StandIn;
using UnityEngine.UI;
using Xunit;
using ZenviRen;
using Assert = Xunit.Assert;

namespace Tests.Screens
{
	// Account screens sweep: faults found in the registration and profile jobs, each mended and checked here.
	[Collection("Engine")]
	public class RegistrationAndProfileSweepTest
	{
		/// <summary>
		/// xUnit builds a new instance for each test, so every test here starts with the data
		/// tables loaded.
		/// </summary>
		public RegistrationAndProfileSweepTest()
		{
			BundleResources.LocalPath = AppDomain.CurrentDomain.BaseDirectory;
			DB.PreAssetBundleInit();
			DB.PostAssetBundleInit();
		}

		// The registration screen's name field takes back a character its language's input rule (Data/NameRegexData
		// InputRegex) refuses; the rules were not anchored, so a name with one allowed character let any other in.
		[Fact]
		public void TheNameFieldTakesBackACharacterTheLanguageRefuses()
		{
			// The loop is started before the system is cleaned and initialized; the scene objects
			// and the module come only after both.
			EngineLoop.Start("RegistrationAndProfileSweepTest", "RegistrationScene");
			GameSystem.Cleanup();
			GameSystem.Initialize();
			// Scenes are not written: the registration scene's objects the module looks up
			new GameObject("Background", typeof(Image)).transform.SetParent(new GameObject("Canvas").transform);
			var popup = new GameObject("RegistrationPopup", typeof(RectTransform));
			popup.transform.SetParent(new GameObject("Front UI Layer").transform);
			var input = new GameObject("NameInputField", typeof(InputField));
			foreach (var child in new[] { input, new GameObject("Error Text", typeof(Text)), new GameObject("AutoButton", typeof(Button)),
				new GameObject("Avatar", typeof(StateSelector_V3)), new GameObject("ToggleGroup") })
				child.transform.SetParent(popup.transform);
			// Registered after the popup's children exist, since the module looks them up by name.
			GameSystem.RegisterModule(new RegistrationSceneModule());

			// An accepted name goes in first, so the refused character has an earlier text to be
			// taken back to; the check is that only "!" goes, not the whole name.
			input.GetComponent<InputField>().text = "ab";
			input.GetComponent<InputField>().text = "ab!";
			Assert.Equal("ab", input.GetComponent<InputField>().text);
			// Modules are dropped and the system cleaned so later tests in the "Engine" collection
			// do not meet this test's registration module.
			GameSystem.UnregisterAllModules();
			GameSystem.Cleanup();
		}

		// The profile panel shows the user's title when the login succeeds (UpdateProfile); it passed its "no animation"
		// flag as UpdateTitle's "skip" flag, so after login the title box stayed as it was: here shown for a user without titles.
		[Fact]
		public void AfterLoginTheProfileHidesTheTitleOfAUserWithoutTitles()
		{
			var data = new ServerDataModule();
			using (var net = new Connected(new UserState(7, "tester", 3), data, new UserLevelDataModule()))
			{
				// The profile is built only once the user document has arrived, so UpdateProfile
				// has a user to read.
				net.PumpUntil(() => data.User != null);
				// Built before the login message is dispatched, so the profile is there to handle
				// it.
				GameObject profile = SceneObjects.Build("UserProfile", typeof(UserProfile));
				new LoginModule.LoginSuccessMessage().Dispatch();
				Assert.False(profile.transform.Find("UserTitle").gameObject.activeSelf);
			}
		}
	
		// UserLevelDataModule (registered by the start before a new user names itself) remembers the level of the last
		// level-up popup; for a new user it had none, so the first level reached (here 2, set from the test menu) was taken
		// as the one shown and the result screens' IsLevelUp said no: it now takes the level the user document first gives.
		[Fact]
		public void ANewUsersFirstLevelUpIsReported()
		{
			var data = new ServerDataModule();
			var levels = new UserLevelDataModule();
			using (var net = new Connected(new UserState(7, new World()), data, new LoginModule(), levels))
			{
				net.PumpUntil(() => data.User != null);
				var request = new LoginModule.NewUserRequest { UserName = "Newbie", ProfileImage = "PlayerMale01" };
				Chore.Execute(Register(request));
				// Each pump ends a frame, since the request's chore waits frames; level 1 is the
				// level the new user's document first gives.
				net.PumpUntil(() => { GameSystem.EndFrame(); return levels.Level == 1; });
				// The test menu's module is registered only after level 1 was taken, so level 2 is
				// a change from it and the result screens' check sees a level-up.
				GameSystem.DynamicRegisterModule("TestingModule");
				GameSystem.FindModule<TestingModule>().SetUserLevel(2);
				net.PumpUntil(() => levels.Level == 2);
				Assert.True(new IsLevelUp().Query());
			}
		}

		/// <summary>
		/// Runs the request as a chore that ends once its reply has come.
		/// </summary>
		private static System.Collections.IEnumerator Register(LoginModule.NewUserRequest request)
		{
			yield return WaitFor.Reply(request);
		}
	}
}
