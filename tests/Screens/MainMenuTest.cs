/*
 * Main menu navigation is driven through real button clicks on a connected client with a scripted
 * user. Each test starts only the modules it needs and builds by hand just the GameObjects that
 * the view code looks up. It then fires the Button's onClick and reads the state that
 * MVStateModule switched to. The home menu test hooks SceneManager.sceneLoaded so that its objects
 * exist when the MainMenu scene loads, pumps frames until a state switch completes, and afterwards
 * unhooks the handler and unregisters MainMenuModule. The attendance test runs without the engine
 * loop: it dispatches the auto-reward call and checks the popup message that the listener module
 * caught.
 */
using System;
using System.Collections.Generic;
using System.Reflection;
using ClientMV;
using ClientMV.Data;
using ClientMV.UI.HomeMenu;
using ClientMV.UI.MainMenu;
using ClientMV.UI;
using ClientMV.UI.Modal;
using ClientMV.UI.StateSelector;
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

namespace Tests.Screens
{
	// Main menu navigation: the bottom menu's buttons (GNBButtonView, "MainMenu/" + ButtonType) are taken by
	// MainUIModule to their states; the home menu's buttons (HomeMenuMap.Init, called by MainMenuModule once the main menu
	// scene has loaded) by MainMenuModule to their screens or popups; the attendance popup is opened from AttendanceCheckModule.
	[Collection("Engine")]
	public class MainMenuTest
	{
		/// <summary>
		/// Registered as a module, it records what it heard; Switched flips on any completed state
		/// switch and is the home menu test's pump condition.
		/// </summary>
		private class Listener : Melvezo.Module
		{
			public bool Switched;
			public ModalModule.OpenAttendanceCheckPopup Attendance;
			[Handler] private void On(MVStateModule.StateSwitchComplete msg) { Switched = true; }
			[Handler] private void On(ModalModule.OpenAttendanceCheckPopup msg) { Attendance = msg; }
		}

		/// <summary>
		/// Returns the new child so that calls can nest and build paths such as Button/Text.
		/// </summary>
		private static GameObject Child(GameObject parent, string name, params Type[] components)
		{
			var child = new GameObject(name, components);
			child.transform.SetParent(parent.transform);
			return child;
		}

		/// <summary>
		/// Only valid while a Connected with an MVStateModule is open, since FindModule must find
		/// that module.
		/// </summary>
		private static MVStateModule.State CurrentState => GameSystem.FindModule<MVStateModule>().CurrentState;

		[Fact]
		public void ABottomMenuButtonSwitchesToItsScreen()
		{
			EngineLoop.Start("MainMenuTest", "MainUI");
			BundleResources.LocalPath = AppDomain.CurrentDomain.BaseDirectory;
			DB.PreAssetBundleInit();
			DB.PostAssetBundleInit();
			using (new Connected(new UserState(7, "tester", 3), new MVSceneLoadModule(), new MVStateModule(), new MainUIModule()))
			{
				// The view object stays active until the last component is added.
				var view = new GameObject("Button3_DeckEditor", typeof(StatusSelector), typeof(Button));
				Child(Child(view, "Button"), "Text", typeof(Text)).GetComponent<Text>().font = new Font { name = "Arial" };
				// Deactivated so GNBButtonView's Awake waits until reflection has set its private
				// type; reactivating it then runs that Awake with DeckEditor.
				view.SetActive(false);
				var button = view.AddComponent<GNBButtonView>();
				typeof(GNBButtonView).GetField("type", BindingFlags.Instance | BindingFlags.NonPublic).SetValue(button, ButtonType.DeckEditor);
				view.SetActive(true);

				// The assertion follows the click with no pumping, so the switch is expected to
				// happen inside the click itself.
				view.GetComponent<Button>().onClick.Invoke();
				Assert.Equal(MVStateModule.State.DeckEditor, CurrentState);
			}
			EngineLoop.Quit();
		}

		// The main menu scene's home menu: the objects HomeMenuMap's Awake and Init look up; the scene's ModuleSetup registers MainMenuModule.
		internal static void AddSceneObjects(Scene scene, LoadSceneMode mode)
		{
			// Nineteen Button_ children go under Content, and Challenge's button also gets a
			// Button/ProgressState selector.
			var map = new GameObject("HomeMenuMap");
			Child(map, "Scroll View", typeof(ScrollRect));
			var content = Child(map, "Content");
			foreach (var name in new[] { "RankedPVP", "LoginReward", "QuickPVP", "Friends", "Trial", "Challenge", "SpecialMission", "MailBox", "Notice",
				"Collection", "Shop", "Campaign", "DailyMission", "EventNews", "Portal", "Video", "Laboratory", "HordeMode", "Blitz" })
				Child(content, "Button_" + name, typeof(Button));
			Child(Child(content.transform.Find("Button_Challenge").gameObject, "Button"), "ProgressState", typeof(StateSelector_V3));
			// HomeMenuMap is added last, because its Awake runs at once on this active object and
			// looks up the children built above.
			map.AddComponent<HomeMenuMap>();
			// This runs on every scene load while it is hooked, which is why the test removes the
			// handler in finally.
			Assert.True(GameSystem.DynamicRegisterModule("MainMenuModule"));
		}

		[Fact]
		public void AHomeMenuButtonOpensItsScreenOnceTheMainMenuHasLoaded()
		{
			EngineLoop.Start("MainMenuTest", "MainUI");
			var seen = new Listener();
			using (var net = new Connected(new UserState(7, "tester", 3), new MVSceneLoadModule(), new MVStateModule(), seen))
			{
				// The hook is added before the switch is dispatched so that the objects are in
				// place when the MainMenu scene finishes loading.
				SceneManager.sceneLoaded += AddSceneObjects;
				try
				{
					new MVStateModule.SwitchToState(MVStateModule.State.MainMenu).Dispatch();
					// Each pump ends a GameSystem frame and steps the engine, which advances the
					// scene load until StateSwitchComplete arrives.
					net.PumpUntil(() => { GameSystem.EndFrame(); EngineLoop.Step(); return seen.Switched; });
				}
				finally
				{
					SceneManager.sceneLoaded -= AddSceneObjects;
				}

				GameObject.Find("HomeMenuMap/Content/Button_Laboratory").GetComponent<Button>().onClick.Invoke();
				Assert.Equal(MVStateModule.State.Laboratory, CurrentState);
				// Removes the MainMenuModule that AddSceneObjects registered, so it does not stay
				// registered after the test.
				GameSystem.DynamicUnregisterModule("MainMenuModule");
			}
			EngineLoop.Quit();
		}

		// AttendanceCheckModule.AutoRewardCall with this month's reward not taken: the attendance popup opens on its monthly tab's terms
		[Fact]
		public void TheAttendancePopupOpensWhileAMonthlyRewardIsUnclaimed()
		{
			var user = new UserState(7, "tester", 5);
			// The monthly reward's last day is set one before AttendanceToday, which leaves
			// today's reward unclaimed.
			user.AddAttendanceReward("Monthly", "Monthly_A", UserState.AttendanceToday() - 1, 3, new List<string[]> { new[] { "money", "Gold", "100" } });
			var data = new ServerDataModule();
			var seen = new Listener();
			using (var net = new Connected(user, data, seen))
			{
				net.PumpUntil(() => data.User != null);
				GameSystem.RegisterModule(new AttendanceCheckModule());
				// The handling is synchronous, since the popup message is asserted with no
				// pumping.
				new AttendanceCheckModule.AutoRewardCall().Dispatch();

				Assert.NotNull(seen.Attendance);
				Assert.False(seen.Attendance.IsMonthRewardReceive);
				Assert.False(seen.Attendance.IsWeekPeriod);
			}
		}
	}
}
