using System;
using System.Collections.Generic;
using System.Linq;
using ClientMV;
using ClientMV.DailyMission;
using ClientMV.Data;
using ClientMV.DeckEditor;
using ClientMV.ReddotIndicator;
using ClientMV.UI;
using ClientMV.UI.DeckEditor;
using ClientMV.UI.Modal;
using ClientMV.UI.StateSelector;
using GameServer;
using IxmeZa;
using Melvezo;
using SELRINOR.Network;
using Tests.Network;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.StandIn;
using UnityEngine.UI;
using ZenviRen;
using ZenviRen.ReddotIndicator;
using Xunit;
using Assert = Xunit.Assert;
using CardSortPopup = ClientMV.UI.CardSortPopup;

namespace Tests.Screens
{
	// The deck editor's binder (BinderContainer, DeckEditorSceneModule): its filter button opens CardFilterPopup
	// (ModalModule.OpenCardFilterPopup), whose apply button sends CardFilterPopup.ApplyFilter with one value a filter group;
	// its sort button opens ClientMV.UI.CardSortPopup (ModalModule.OpenCardSortPopup), whose buttons send CardSortPopup.Sort.
	// The module narrows (CardListHelper.FilterCardList) or orders (CardListHelper.SortCardList) the user's cards, shows them
	// (ChangeBinder) and keeps the choice in PlayerPrefs for the next time the deck editor opens.
	[Collection("Engine")]
	public class CardFilterTest : IDisposable
	{
		/// <summary>
		/// Records the names of the cards in each ChangeBinder, the message that fills the binder.
		/// </summary>
		private class Binder : Module
		{
			public List<string> Shown;

			[Handler]
			private void On(DeckEditorSceneModule.ChangeBinder msg)
			{
				// Each ChangeBinder replaces the list, so after a filter or a sort it holds only
				// the newest view.
				Shown = msg.CardElementList.Select(c => c.CardData.name).ToList();
			}
		}

		// cost 2 Common hp 3, cost 4 Rare hp 6 (the user's at level 3), cost 3 Uncommon hp 2
		private static readonly string[] Cards = { "SpiderManPeterParker", "CaptainAmericaStevenSteveRogers", "IronManModel38TonyStark" };

		public CardFilterTest()
		{
			BundleResources.LocalPath = AppDomain.CurrentDomain.BaseDirectory;
			DB.PreAssetBundleInit();
			DB.PostAssetBundleInit();
			EngineLoop.Start("CardFilterTest", "DeckEditor");
			// The saved filter and sort are cleared before each test, so one kept by an earlier
			// test cannot narrow or order this binder. Dispose clears them again.
			PlayerPrefs.DeleteKey("Default_FilterData");
			PlayerPrefs.DeleteKey("Default_SortType");
		}

		public void Dispose()
		{
			PlayerPrefs.DeleteKey("Default_FilterData");
			PlayerPrefs.DeleteKey("Default_SortType");
			// Removes the prefab that BuildSortPopup puts in the folder, so later tests in the
			// Engine collection do not find it.
			Resources.Folder.Remove("Prefabs/UI/Modal/CardSortPopup");
			EngineLoop.Quit();
		}

		private static Connected OpenDeckEditor(Binder binder)
		{
			// AddCard's second value is the card's level. CaptainAmerica is at 3 and the others at
			// 1, which the level filter test relies on.
			var user = new UserState(7, "tester", 3);
			foreach (string card in Cards)
			{
				user.AddCard(card, card == Cards[1] ? 3 : 1);
			}
			user.AddDeck("Deck 1", "PlayerMale01", new List<string> { Cards[0] });
			var data = new ServerDataModule();
			// the modules the MainUI scene brings with those the start registered, then the login finished
			var net = new Connected(user, data, new ModalModule(), new PlayerPrefsModule(), new LoginModule(), new ShopModule(), new DailyMissionMainModule(),
				new MailModule(), new CardModule(), new CollectionModule(), new EventNewsModule(), new ReddotIndicatorModule(), new ReddotController(), new CardRenewalModule(),
				new MailBoxUIController(), new UserLevelDataModule(), new DeckModule(), new MVSceneLoadModule(), new MVStateModule(), binder);
			// Waits for the user's data before login success goes out, because the modules that
			// answer it read the user.
			net.PumpUntil(() => data.User != null);
			new LoginModule.LoginSuccessMessage().Dispatch();
			// The deck editor module is registered after login, and registering it sends the first
			// ChangeBinder.
			Assert.True(GameSystem.DynamicRegisterModule("DeckEditorSceneModule"));
			return net;
		}

		// a cost filter leaves the cost-3 cards only, and still does when the deck editor opens again
		[Fact]
		public void ACostFilterLeavesOnlyCardsOfThatCostAndIsKept()
		{
			var binder = new Binder();
			using (OpenDeckEditor(binder))
			{
				var filter = FilterData.None;
				filter.UseFilter = true;
				// Cost holds one bit per cost, so 1 << 3 = 8 selects cost 3 only (IronMan).
				filter.Cost = 1 << 3;
				new CardFilterPopup.ApplyFilter { FilterData = filter }.Dispatch();
				Assert.Contains(Cards[2], binder.Shown);
				Assert.All(binder.Shown, name => Assert.Equal(3, DB.CardDataRepository.GetCardData(name).cost));

				// Unregistering and registering again opens the deck editor a second time. Shown
				// is reset so the checks see only the list this registration sends, built from the
				// filter kept in PlayerPrefs.
				Assert.True(GameSystem.DynamicUnregisterModule("DeckEditorSceneModule"));
				binder.Shown = null;
				Assert.True(GameSystem.DynamicRegisterModule("DeckEditorSceneModule"));
				Assert.Contains(Cards[2], binder.Shown);
				Assert.DoesNotContain(Cards[0], binder.Shown);
			}
		}

		// the level filter (CardFilterLevelGroup: one bit a level) leaves the cards the user has at those levels
		[Fact]
		public void ALevelFilterLeavesOnlyCardsOfThoseLevels()
		{
			var binder = new Binder();
			using (OpenDeckEditor(binder))
			{
				var filter = FilterData.None;
				filter.UseFilter = true;
				// Bits 2 to 5 are 4 + 8 + 16 + 32 = 60, selecting levels 2 to 5. CaptainAmerica at
				// level 3 stays and the level 1 cards go.
				filter.Level = (1 << 2) | (1 << 3) | (1 << 4) | (1 << 5);
				new CardFilterPopup.ApplyFilter { FilterData = filter }.Dispatch();
				Assert.Contains(Cards[1], binder.Shown);
				Assert.DoesNotContain(Cards[0], binder.Shown);
				Assert.DoesNotContain(Cards[2], binder.Shown);
			}
		}

		// the filter's search field: the cards whose real name (its translation, else the card's own name) holds the text
		[Fact]
		public void ANameTypedInTheFilterLeavesTheCardsNamedSo()
		{
			var binder = new Binder();
			using (OpenDeckEditor(binder))
			{
				var filter = FilterData.None;
				filter.UseFilter = true;
				// The text is lower case while the card's name starts with "Spider", so the match
				// must ignore case.
				filter.CardName = "spider";
				new CardFilterPopup.ApplyFilter { FilterData = filter }.Dispatch();
				// Keeps only this test's three cards, so other cards the binder lists do not
				// count.
				Assert.Equal(new[] { Cards[0] }, binder.Shown.Where(Cards.Contains));
			}
		}

		// ClientMV.UI.CardSortPopup's prefab: the objects it looks up, its buttons made from the sample
		private static void BuildSortPopup()
		{
			var assets = new GameObject("Assets");
			// The holder is inactive, so the prefab itself is never live. FindObjectOfType then
			// finds only the copy the popup opens.
			assets.SetActive(false);
			var prefab = Child(assets, "CardSortPopup", typeof(CanvasGroup));
			Child(prefab, "Background", typeof(EventTrigger), typeof(BackgroundTrigger));
			Child(prefab, "SortMenu");
			Child(prefab, "Content");
			Child(Child(prefab, "SampleButton", typeof(Button), typeof(StateSelector_V3)), "Text", typeof(Text));
			prefab.AddComponent<CardSortPopup>();
			Resources.Folder["Prefabs/UI/Modal/CardSortPopup"] = prefab;
		}

		private static GameObject Child(GameObject parent, string name, params Type[] components)
		{
			// Every child gets a RectTransform first, as UI objects need.
			var go = new GameObject(name, components.Prepend(typeof(RectTransform)).ToArray());
			go.transform.SetParent(parent.transform);
			return go;
		}

		// the binder's sort button opens the sort popup (ModalModule.OpenCardSortPopup) with the sorts it offers; its hp button
		// puts the Common SpiderMan (hp 3) before the Uncommon IronMan (hp 2) that the default rarity sort puts first
		[Fact]
		public void ChoosingHpInTheSortPopupOrdersTheCardsByHp()
		{
			BuildSortPopup();
			var binder = new Binder();
			using (OpenDeckEditor(binder))
			{
				// The default rarity sort puts Rare, then Uncommon, then Common.
				Assert.Equal(new[] { Cards[1], Cards[2], Cards[0] }, binder.Shown.Where(Cards.Contains));
				new ModalModule.OpenCardSortPopup { Current = SortType.Rarity, List = new List<SortType> { SortType.Rarity, SortType.Hp } }.Dispatch();
				// Content's child 1 is the second sort in the list, Hp.
				UnityEngine.Object.FindObjectOfType<CardSortPopup>().transform.Find("Content").GetChild(1).GetComponent<Button>().onClick.Invoke();
				// By hp, 6, 3, 2: CaptainAmerica, SpiderMan, IronMan.
				Assert.Equal(new[] { Cards[1], Cards[0], Cards[2] }, binder.Shown.Where(Cards.Contains));
			}
		}
	}
}
