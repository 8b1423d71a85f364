using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using ClientMV;
using ClientMV.Data;
using ClientMV.Localization;
using ClientMV.ReddotIndicator;
using ClientMV.UI;
using ClientMV.UI.Modal;
using ClientMV.UI.Shop;
using ClientMV.UI.StateSelector;
using EvtaRel;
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
using ZenviRen;
using ZenviRen.ReddotIndicator;
using Assert = Xunit.Assert;
using TabUI = ClientMV.UI.Tab.TabUI;

namespace Tests.Screens
{
	// Screens that nothing joined. The shop scene's module opens the shop on the type it was switched to
	// (MVStateModule.ShopToShow); the card book's module (ZenviRen.CardCollectionsModule, registered by the card book
	// scene) fills CardBookUI's tabs and claims its rewards; the home menu's "EventNews/Show" opens EventNewsPopup.
	[Collection("Engine")]
	public class HomeMenuScreensTest
	{
		/// <summary>
		/// Keeps only the latest state switch and mail reward call. It is registered as a module so
		/// that its [Handler] methods receive the dispatched messages.
		/// </summary>
		private class Listener : Melvezo.Module
		{
			public MVStateModule.State? Switched;
			public ModalModule.OpenMailRewardCall Reward;
			[Handler] private void On(MVStateModule.StateSwitchComplete msg) { Switched = msg.State; }
			[Handler] private void On(ModalModule.OpenMailRewardCall msg) { Reward = msg; }
		}

		// a tab toggle of its own event, as MailSweepTest's
		private class TabMenuToggle : Toggle
		{
			protected override void Awake()
			{
				base.Awake();
				// Assigned after base.Awake, so this toggle ends up with an event of its own
				// whatever base.Awake left in the field.
				onValueChanged = new ToggleEvent();
			}
		}

		private static GameObject Child(GameObject parent, string name, params Type[] components)
		{
			// Every child gets a RectTransform, which is what lets Build cast a created Content's
			// transform to RectTransform.
			var go = new GameObject(name, components.Prepend(typeof(RectTransform)).ToArray());
			go.transform.SetParent(parent.transform);
			return go;
		}

		private static void SetField(object target, string name, object value)
		{
			// GetField finds only private instance fields declared on the target's own type. A
			// renamed field, or one declared on a base class, gives null here, and SetValue then
			// throws.
			target.GetType().GetField(name, BindingFlags.Instance | BindingFlags.NonPublic).SetValue(target, value);
		}

		// a scene object or prefab built inactive: its TabUI's tabs from the tab menu prefab, its scrolls' content and slot, status selectors without statuses, fonts
		private static GameObject Build(string name, Type type, int tabs)
		{
			// The parent stays inactive, so the tab prefab and slot samples under it never wake
			// and serve only as templates.
			var assets = new GameObject("Assets");
			assets.SetActive(false);
			var tab = Child(assets, "TabMenu_Skyblue40_Number", typeof(TabMenuToggle), typeof(StatusSelector));
			Child(tab, "Text", typeof(Text));
			Child(tab, "Line", typeof(Image));
			// This is the path the tab menu prefab is read from. Run and Boot remove it in their
			// finally blocks.
			Resources.Folder["Prefabs/UI/TabMenu_Skyblue40_Number"] = tab;
			var go = SceneObjects.Build(name, type, assets);
			var tabUI = go.GetComponentInChildren<TabUI>(true);
			if (tabUI != null)
				SetField(tabUI, "toggleNames", Enumerable.Range(1, tabs).Select(i => i.ToString()).ToList());
			foreach (var scroll in go.GetComponentsInChildren<ScrollRect>(true))
			{
				// An existing Content child is reused; otherwise one is made. The cast holds for a
				// made one because Child always adds a RectTransform.
				scroll.content = (RectTransform)(scroll.transform.Find("Content") ?? Child(scroll.gameObject, "Content").transform);
				if (scroll is MVScrollRect)
					SetField(scroll, "slotSample", Child(assets, "Slot"));
			}
			var statuses = typeof(StatusSelector).GetField("statusList", BindingFlags.Instance | BindingFlags.NonPublic);
			foreach (var selector in assets.GetComponentsInChildren<StatusSelector>(true))
				statuses.SetValue(selector, Activator.CreateInstance(statuses.FieldType));
			foreach (var text in go.GetComponentsInChildren<Text>(true))
				text.font = new Font { name = "Arial" };
			return go;
		}

		private static void Step(Connected net, Func<bool> done)
		{
			// Each pump runs one whole frame in this order: fixed update begin and end, frame end,
			// then the engine step. Only after that is done checked.
			net.PumpUntil(() => { GameSystem.BeginFixedUpdate(); GameSystem.EndFixedUpdate(); GameSystem.EndFrame(); EngineLoop.Step(); return done(); });
		}

		private static void Run(UserState user, Action<Connected, ServerDataModule, Listener> job, params IModule[] modules)
		{
			EngineLoop.Start("HomeMenuScreensTest", "MainUI");
			// LocalPath must be set before the tables are built, and PreAssetBundleInit must run
			// before PostAssetBundleInit.
			BundleResources.LocalPath = AppDomain.CurrentDomain.BaseDirectory;
			DB.PreAssetBundleInit();
			DB.PostAssetBundleInit();
			var data = new ServerDataModule();
			var seen = new Listener();
			try
			{
				using (var net = new Connected(user, new IModule[] { data, new PlayerPrefsModule(), new ShopModule(), new ClientMV.DailyMission.DailyMissionMainModule(), new MailModule(),
					new CardModule(), new CollectionModule(), new EventNewsModule(), new ReddotIndicatorModule(), new ReddotController(), new CardRenewalModule(), new MailBoxUIController(),
					new MVSceneLoadModule(), new MVStateModule(), seen }.Concat(modules).ToArray()))
				{
					// Login success is dispatched only once the user data has arrived, because the
					// screens read data.User.
					net.PumpUntil(() => data.User != null);
					new LoginModule.LoginSuccessMessage().Dispatch();
					job(net, data, seen);
				}
			}
			finally
			{
				// This runs even when the job throws. The prefab paths are cleared so that later
				// tests in the "Engine" collection do not find this test's prefabs.
				EngineLoop.Quit();
				foreach (var path in new[] { "Prefabs/UI/TabMenu_Skyblue40_Number", "Prefabs/UI/ShopItemGroup", "Prefabs/UI/Modal/EventNewsPopup" })
					Resources.Folder.Remove(path);
			}
		}

		// Booted to the main menu (StartJoinsTest's); the MainUI scene registers the modules Run registers (ShopModule among them),
		// the main menu scene its home menu (MainMenuTest's); SeasonalControlModule and CardRenewalModule are the program's.
		private static void Boot(UserState user, Action<Listener> job)
		{
			var seen = new Listener();
			// The modules are registered when MainUI loads. seen is among them, so it hears the
			// state switches.
			void AddScenes(Scene scene, LoadSceneMode mode)
			{
				if (scene.name == "MainUI")
					foreach (var module in new IModule[] { new ShopModule(), new ClientMV.DailyMission.DailyMissionMainModule(), new MailModule(), new CardModule(), new CollectionModule(),
						new EventNewsModule(), new ReddotIndicatorModule(), new ReddotController(), new MailBoxUIController(), seen })
						GameSystem.RegisterModule(module);
				else if (scene.name == "MainMenuScene")
					MainMenuTest.AddSceneObjects(scene, mode);
			}
			SceneManager.sceneLoaded += AddScenes;
			try
			{
				using (var server = new Server(0))
					Tests.Boot.StartJoinsTest.BootToMainMenu(server, user, _ =>
					{
						// The job starts only once the switch to the main menu has completed.
						Tests.Boot.StartJoinsTest.StepUntil(() => seen.Switched == MVStateModule.State.MainMenu);
						job(seen);
					});
			}
			finally
			{
				// Unhooked in finally so that later scene loads do not register these modules
				// again.
				SceneManager.sceneLoaded -= AddScenes;
				foreach (var path in new[] { "Prefabs/UI/TabMenu_Skyblue40_Number", "Prefabs/UI/ShopItemGroup", "Prefabs/UI/Modal/DecomposeNoticePopup", UIPrefabPath.CARD_Compact_RT })
					Resources.Folder.Remove(path);
			}
		}

		// The profile's gem button switches to the shop on its gem recharge group: the shop scene (its ModuleSetup
		// registers ShopSceneModule) enters and reads the shop, lists its groups and moves to that group's tab.
		[Fact]
		public void TheGemButtonOpensTheShopOnTheGemRechargeGroup()
		{
			var user = new UserState(7, "tester", 5);
			user.AddShopItem("Gem_Pack", ShopType.GemRecharge, "Cash", 0, new List<string[]> { new[] { "money", "Gem", "100" } }, 1);
			user.AddShop(ShopType.GemRecharge, 1, UserState.ShopToday(), null, null, 0);
			Boot(user, seen =>
			{
				GameSystem.FindModule<PlayerPrefsModule>().SetStringWithoutSave(TutorialConstants.SHOP_COMPLETE_PREF, "True");
				SceneObjects.Build("UserProfile", typeof(UserProfile)).transform.Find("GemGroup").GetComponent<Button>().onClick.Invoke();
				Tests.Boot.StartJoinsTest.StepUntil(() => seen.Switched == MVStateModule.State.Shop);

				// The camera, canvas and group prefab all exist before ShopSceneModule registers,
				// because the module reads the shop on entering.
				var root = new GameObject("Root");
				SceneObjects.Build("ShopCamera", typeof(Camera), root);
				SceneObjects.Build("PopupCanvas", typeof(Canvas), root);
				var group = Build("ShopItemGroup", typeof(ShopItemGroup), 0);
				group.AddComponent<ContentSizeFitter>();
				Resources.Folder["Prefabs/UI/ShopItemGroup"] = group;
				var shop = Build("ShopUI_V2", typeof(ShopUI), 4);
				shop.transform.Find("TopInfomation/MailButton").gameObject.AddComponent<StateSelector_V3>();
				shop.transform.SetParent(null);
				Assert.True(GameSystem.DynamicRegisterModule("ShopSceneModule"));
				var tabs = shop.GetComponentInChildren<TabUI>();
				// Index 2 is the third of the four tabs. It is waited on because moving to the
				// group's tab takes frames.
				Tests.Boot.StartJoinsTest.StepUntil(() => tabs.GetToggleByIndex(2).isOn);

				Assert.True(tabs.GetToggleByIndex(2).isOn);
				Assert.NotNull(shop.GetComponent<ShopUI>().GetTabButton(ShopType.GemRecharge));
				Assert.NotEmpty(shop.GetComponentsInChildren<ShopItemGroup>());
				// Dynamically registered modules outlive the job, so the test unregisters this one
				// itself.
				GameSystem.DynamicUnregisterModule("ShopSceneModule");
			});
		}

		// The Notice indicator is lit at login while the renewal runs and is unseen; the home menu's Notice button
		// opens the card renewal's notice (Data/CardRenewalData renews IronManModel38TonyStark) and marks it seen (the notice
		// indicator's key); the notice's button goes to the decompose scene.
		[Fact]
		public void TheNoticeButtonLeadsThroughTheRenewalNoticeToTheDecomposeScene()
		{
			Boot(new UserState(7, "tester", 5), seen =>
			{
				var popup = Build("DecomposeNoticePopup", typeof(DecomposeNoticePopup), 0);
				popup.transform.Find("Text_Title").gameObject.AddComponent<TextTranslator>();
				Resources.Folder["Prefabs/UI/Modal/DecomposeNoticePopup"] = popup;
				Resources.Folder[UIPrefabPath.CARD_Compact_RT] = SceneObjects.Build("CARD_Compact_RT", typeof(CardViewImage), popup.transform.parent.gameObject);
				var reddot = GameSystem.FindModule<ReddotIndicatorModule>();
				// The indicator must already be lit before the press; otherwise the seen key below
				// would prove nothing.
				Assert.True(reddot.GetContentStatus(IndicatorData.Notice));
				GameObject.Find("HomeMenuMap/Content/Button_Notice").GetComponent<Button>().onClick.Invoke();
				var notice = UnityEngine.Object.FindObjectOfType<DecomposeNoticePopup>();
				Assert.NotNull(notice);
				// The seen key includes the renewal's end time, so a renewal with another end time
				// has another key.
				Assert.True(GameSystem.FindModule<PlayerPrefsModule>().HasKey(reddot.CreateIndicatorKey(reddot.NoticeIndicatorKey, DB.CardRenewalDataRepository.EndTime.ToString())));

				notice.transform.Find("ConfirmButton").GetComponent<Button>().onClick.Invoke();
				Tests.Boot.StartJoinsTest.StepUntil(() => seen.Switched == MVStateModule.State.Decompose);
				Assert.Equal(MVStateModule.State.Decompose, seen.Switched);
			});
		}

		// The home menu's Collection button switches to the card book; its scene registers CardCollectionsModule, which
		// shows the team collections on CardBookUI's first tab; a collection's reward (CollectionRewardItem) is claimed.
		[Fact]
		public void TheCardBookShowsTheTeamCollectionsAndGivesTheirReward()
		{
			var user = new UserState(7, "tester", 5);
			user.AddCard("SpiderManPeterParker", 1);
			user.AddCollection("Avengers", new List<string> { "SpiderManPeterParker", "BlackPantherTChalla" }, 0, 1, 2,
				new List<string[]> { new[] { "money", "Gold", "100" } }, new List<string[]> { new[] { "money", "Gold", "500" } });
			Run(user, (net, data, seen) =>
			{
				OpenMainMenu(net, seen);
				GameObject.Find("HomeMenuMap/Content/Button_Collection").GetComponent<Button>().onClick.Invoke();
				Step(net, () => seen.Switched == MVStateModule.State.CardBook);

				var book = Build("CardBookUI", typeof(CardBookUI), 3);
				book.transform.SetParent(null);
				Assert.True(GameSystem.DynamicRegisterModule("CardCollectionsModule"));
				// The user owns one card.
				Assert.Equal("1/4", book.transform.Find("SortingGroup/CardNumberText").GetComponent<Text>().text);
				Assert.Equal(2, book.GetComponentInChildren<MVScrollRect>().GetData().Count);

				new CollectionRewardItem.RequestReward { Name = "Avengers" }.Dispatch();
				net.PumpUntil(() => seen.Reward != null);
				// The claim pays the first reward list's 100 Gold, not the second list's 500.
				Assert.Equal(100, data.User.Money.ReadByKey(MoneyType.Gold).free);
				GameSystem.DynamicUnregisterModule("CardCollectionsModule");
				// MainMenuModule was registered by the main menu scene, so it is unregistered here
				// as well.
				GameSystem.DynamicUnregisterModule("MainMenuModule");
			});
		}

		// The home menu's EventNews button: MainMenuModule reads the news again and ModalModule opens the news popup on them.
		[Fact]
		public void TheEventNewsButtonOpensTheNewsPopup()
		{
			var user = new UserState(7, "tester", 5);
			// The news started a day ago (86400 s) and runs on every weekday, so it is live
			// whenever the test runs.
			user.AddEventNews("EventStage1", DateTimeOffset.UtcNow.ToUnixTimeSeconds() - 86400, null, (int)DayOfWeeks.All);
			Run(user, (net, data, seen) =>
			{
				OpenMainMenu(net, seen);
				// The popup prefab is registered before the button is pressed, because the button
				// opens the popup from it.
				Resources.Folder["Prefabs/UI/Modal/EventNewsPopup"] = Build("EventNewsPopup", typeof(EventNewsPopup), 0);
				GameObject.Find("HomeMenuMap/Content/Button_EventNews").GetComponent<Button>().onClick.Invoke();
				net.PumpUntil(() => UnityEngine.Object.FindObjectOfType<EventNewsPopup>() != null);

				var news = UnityEngine.Object.FindObjectOfType<EventNewsPopup>().GetComponentInChildren<MVScrollRect>().GetData();
				Assert.Equal("EventStage1", ((EventNewsScrollData)Assert.Single(news)).EventNewsData.LinkTarget);
				GameSystem.DynamicUnregisterModule("MainMenuModule");
			}, new ModalModule());
		}

		private static void OpenMainMenu(Connected net, Listener seen)
		{
			// Hooked only for the switch, so that the main menu scene's objects are added when it
			// loads.
			SceneManager.sceneLoaded += MainMenuTest.AddSceneObjects;
			try
			{
				new MVStateModule.SwitchToState(MVStateModule.State.MainMenu).Dispatch();
				Step(net, () => seen.Switched == MVStateModule.State.MainMenu);
			}
			finally
			{
				SceneManager.sceneLoaded -= MainMenuTest.AddSceneObjects;
			}
		}
	}
}
