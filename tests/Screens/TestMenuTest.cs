using System;
using System.Collections.Generic;
using System.Linq;
using ClientMV;
using ClientMV.UI.Modal;
using EvtaRel;
using EvtaRel.Duel;
using GameServer;
using IxmeZa;
using Melvezo;
using SELRINOR.Network;
using Tests.Network;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

namespace Tests.Screens
{
	// The test menu (TestMenuPopup, opened by ModalModule.OpenTestMenu): its money, card, stage and level buttons call
	// TestingModule (registered by name, as the scene's ModuleSetup does), which asks the server's Testing calls; the
	// answer's patch changes the user document.
	[Collection("Engine")]
	public class TestMenuTest
	{
		private class Listener : Module
		{
			public ModalModule.OpenLevelUpPopupCall LevelUp;

			[Handler]
			private void OnLevelUp(ModalModule.OpenLevelUpPopupCall call)
			{
				LevelUp = call;
			}
		}

		private static void Run(UserState user, Action<Connected, ServerDataModule, TestingModule> act)
		{
			var data = new ServerDataModule();
			using (var net = new Connected(user, data, new UserLevelDataModule(), new Listener()))
			{
				net.PumpUntil(() => data.User != null);
				GameSystem.DynamicRegisterModule("TestingModule");
				GameSystem.DynamicRegisterModule("StoryHistoryModule");
				act(net, data, GameSystem.FindModule<TestingModule>());
			}
		}

		private static UserState User()
		{
			var user = new UserState(7, "tester", 5);
			user.SetMoney("Gold", 100, 50);
			return user;
		}

		// "+10000 Gold"
		[Fact]
		public void AddMoneyGivesFreeMoney()
		{
			Run(User(), (net, data, testing) =>
			{
				testing.AddMoney(MoneyType.Gold.ToString(), 10000);
				net.PumpUntil(() => testing.Gold == 10150);
				Assert.Equal(10100, data.User.Money.ReadByKey(MoneyType.Gold).free);
			});
		}

		// "Money Amount" set below what the user has: the difference is consumed, free money first
		[Fact]
		public void ConsumeMoneyTakesFreeMoneyThenCash()
		{
			Run(User(), (net, data, testing) =>
			{
				testing.ConsumeMoney("Gold", 120);
				net.PumpUntil(() => testing.Gold == 30);
				Assert.Equal(0, data.User.Money.ReadByKey(MoneyType.Gold).free);
			});
		}

		[Fact]
		public void ConsumingMoreThanTheUserHasIsRefused()
		{
			Run(User(), (net, data, testing) =>
			{
				string refused = null;
				UnityEngine.Application.LogCallback onLog = (text, trace, type) => refused = text.StartsWith("ConsumeMoneyAsync is Failed") ? text : refused;
				UnityEngine.Application.logMessageReceived += onLog;
				testing.ConsumeMoney("Gold", 151);
				net.PumpUntil(() => refused != null);
				UnityEngine.Application.logMessageReceived -= onLog;
				Assert.Equal(150, testing.Gold);
			});
		}

		// "Add Cards (By Rarity)" with amount 2: an owned card gets extra copies, a new one comes in at level 1
		[Fact]
		public void AddedCardsComeIntoTheCollection()
		{
			var user = User();
			user.AddCard("Card_A", 3);
			Run(user, (net, data, testing) =>
			{
				bool added = false;
				testing.AddSortedCards(new List<string> { "Card_A", "Card_B" }, 2, () => added = true);
				net.PumpUntil(() => added);
				Assert.Equal(2, data.User.Card.ReadByKey(CardName.FromRawValue("Card_A")).extra);
				Assert.Equal(3, data.User.Card.ReadByKey(CardName.FromRawValue("Card_A")).level);
				Assert.Equal(1, data.User.Card.ReadByKey(CardName.FromRawValue("Card_B")).extra);
			});
		}

		// The test menu (ModalModule.OpenTestMenu, its prefabs built as the scene's are): "Card/Leader", then "Rare" chosen in
		// "Add Cards (By Rarity)" and "Add": every rare card comes into the collection. Each form is a copy of one prefab,
		// whose dropdown's option list every copy shared: each form listed the last form's items and "Rare" was not there.
		[Fact]
		public void ChoosingRareInAddCardsByRarityAddsTheRareCards()
		{
			RunMenu(User, (net, data, testing, menu) =>
			{
				var rare = ClientMV.Data.DB.CardDataRepository.GetAllCard().Where(c => c.rarity == CardRarity.Rare).Select(c => c.name).ToList();
				Item(menu.Find("ButtonGroup"), "Card/Leader").GetComponent<Button>().onClick.Invoke();
				var byRarity = Item(menu.Find("SubMenu/Contents"), "Add Cards (By Rarity)");
				var choice = byRarity.GetComponentInChildren<Dropdown>();
				choice.value = choice.options.FindIndex(o => o.text == "Rare");
				byRarity.GetComponentInChildren<Button>().onClick.Invoke();
				net.PumpUntil(() => rare.All(c => data.User.Card.ReadByKey(CardName.FromRawValue(c)) != null));
			});
		}

		// The test menu's "Arena", then, in a competition arena (the ranking record's tier is a competitive one), "Arena PVP
		// Lose +1" leaves the season's wins as they were and "Arena PVP Win +1" counts one more win.
		[Fact]
		public void InACompetitionArenaOnlyTheWinButtonCountsAWin()
		{
			RunMenu(() =>
			{
				var user = User();
				user.AddSeasonRecord("rankingPVP", ClientMV.Data.DB.DuelPVPTierDataRepository.GetAllValues().First(t => t.IsCompetitiveArena).Name, 1, 3, 1);
				return user;
			}, (net, data, testing, menu) =>
			{
				GameSystem.RegisterModule(new RankingArenaModule());
				Item(menu.Find("ButtonGroup"), "Arena").GetComponent<Button>().onClick.Invoke();
				Item(menu.Find("SubMenu/Contents"), "Arena PVP Lose +1").GetComponent<Button>().onClick.Invoke();
				testing.AddMoney("Gold", 1); // answered after anything the lose button asked
				net.PumpUntil(() => testing.Gold == 151);
				Assert.Equal(3, data.User.SeasonRecord.ReadByKey("rankingPVP").win);
				Item(menu.Find("SubMenu/Contents"), "Arena PVP Win +1").GetComponent<Button>().onClick.Invoke();
				net.PumpUntil(() => data.User.SeasonRecord.ReadByKey("rankingPVP").win == 4);
			});
		}

		// Opens the test menu (its prefabs built as the scene's are) for the user and hands it on.
		private static void RunMenu(Func<UserState> user, Action<Connected, ServerDataModule, TestingModule, Transform> act)
		{
			BundleResources.LocalPath = AppDomain.CurrentDomain.BaseDirectory;
			ClientMV.Data.DB.PreAssetBundleInit();
			ClientMV.Data.DB.PostAssetBundleInit();
			var assets = new GameObject("Assets");
			assets.SetActive(false);
			SceneObjects.Build("Contents", typeof(ContentSizeFitter), SceneObjects.Build("TestMenuPopup", typeof(TestMenuPopup), assets).transform.Find("SubMenu").gameObject);
			var button = SceneObjects.Build("TestMenuItemButton", typeof(Button), assets);
			button.AddComponent<Image>();
			SceneObjects.Build("Label", typeof(Text), button);
			SceneObjects.Build("PopupLabel", typeof(Text), button);
			var form = SceneObjects.Build("TestMenuItemForm", typeof(GameObject), assets);
			SceneObjects.Build("Label", typeof(Text), form);
			var dropdown = SceneObjects.Build("Dropdown", typeof(LayoutElement), form).AddComponent<Dropdown>();
			dropdown.captionText = SceneObjects.Build("Caption", typeof(Text), dropdown.gameObject).GetComponent<Text>();
			var field = SceneObjects.Build("InputField", typeof(InputField), form).GetComponent<InputField>();
			field.textComponent = SceneObjects.Build("Text", typeof(Text), field.gameObject).GetComponent<Text>();
			SceneObjects.Build("Text", typeof(Text), SceneObjects.Build("Button", typeof(LayoutElement), form).AddComponent<Button>().gameObject).AddComponent<Image>();
			foreach (Transform prefab in assets.transform)
				Resources.Folder["Prefabs/UI/" + prefab.name] = prefab.gameObject;
			try
			{
				Run(user(), (net, data, testing) =>
				{
					GameSystem.RegisterModule(new ModalModule());
					new ModalModule.OpenTestMenu().Dispatch();
					act(net, data, testing, UnityEngine.Object.FindObjectOfType<TestMenuPopup>().transform);
				});
			}
			finally
			{
				foreach (Transform prefab in assets.transform)
					Resources.Folder.Remove("Prefabs/UI/" + prefab.name);
				UnityEngine.Object.DestroyImmediate(assets);
			}
		}

		// The test menu's item (button or form) whose label reads the text
		private static Transform Item(Transform list, string label) => list.Cast<Transform>().First(item => item.GetComponentInChildren<Text>().text == label);

		// "Campaign Stages" Clear: the campaign's last finished stage, as the story screens read it
		[Fact]
		public void ClearingCampaignStagesSetsTheLastFinishedStage()
		{
			Run(User(), (net, data, testing) =>
			{
				var finished = new StoryHistoryModule.GetMaxFinishedQuery(DuelType.CampaignStage);
				testing.SetStoryProgress("story", 100002);
				net.PumpUntil(() => finished.Query());
				Assert.Equal(100002, finished.LastID);
			});
		}

		// "+100 exp" past the level's required exp: the level goes up and the level-up popup shows the new level
		[Fact]
		public void AddedExpLevelsUpAndShowsTheLevelUpPopup()
		{
			var user = User();
			user.SetRequiredExp(5, 60);
			user.SetRequiredExp(6, 80);
			Run(user, (net, data, testing) =>
			{
				var listener = GameSystem.FindModule<Listener>();
				testing.AddUserExp(100);
				net.PumpUntil(() => listener.LevelUp != null);
				Assert.Equal(6, listener.LevelUp.Level);
				Assert.Equal(40, GameSystem.FindModule<UserLevelDataModule>().Exp);
			});
		}

		// "Add exp just before level up": the gap to the level's required exp in the level table (Data/UserLevelExpData: 100 at level 5), less one
		[Fact]
		public void ExpJustBeforeLevelUpStopsOneShortOfTheNextLevel()
		{
			BundleResources.LocalPath = AppDomain.CurrentDomain.BaseDirectory;
			var user = User();
			user.SetRequiredExp(5, 100);
			Run(user, (net, data, testing) =>
			{
				testing.AddUserExpJustBeforeLevelUp();
				net.PumpUntil(() => data.User.LevelAndExp.TryRead().exp == 99);
				Assert.Equal(5, data.User.LevelAndExp.TryRead().level);
			});
		}

		// "Set Level" below the current level
		[Fact]
		public void SetLevelSetsTheLevelWithNoExp()
		{
			Run(User(), (net, data, testing) =>
			{
				testing.SetUserLevel(3);
				net.PumpUntil(() => data.User.LevelAndExp.TryRead().level == 3);
				Assert.Equal(3, data.User.Account.TryRead().level);
			});
		}
	}
}
