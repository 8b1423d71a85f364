using System;
using System.Collections.Generic;
using System.Linq;
using ClientMV.Data;
using ClientMV.UI;
using ClientMV.UI.Modal;
using ClientMV.UI.StateSelector;
using IxmeZa;
using Melvezo;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.StandIn;
using UnityEngine.UI;
using Xunit;
using Assert = Xunit.Assert;

namespace Tests.Screens
{
	// Card views sweep: faults found driving the card book, binder, collections and card sort/filter jobs.
	[Collection("Engine")]
	public class CardViewSweepTest : IDisposable
	{
		public CardViewSweepTest()
		{
			BundleResources.LocalPath = AppDomain.CurrentDomain.BaseDirectory;
			DB.PreAssetBundleInit();
			DB.PostAssetBundleInit();
			EngineLoop.Start("CardViewSweepTest", "DeckEditor");
			// Cleanup and Initialize start the module system empty. Dispose unregisters all
			// modules again.
			GameSystem.Cleanup();
			GameSystem.Initialize();
		}

		public void Dispose()
		{
			Resources.Folder.Remove("Prefabs/UI/Modal/CardSortPopup");
			GameSystem.UnregisterAllModules();
			GameSystem.Cleanup();
			EngineLoop.Quit();
		}

		// the binder's sort button opens the sort popup (ModalModule.OpenCardSortPopup); each button is named by
		// CardListHelper.GetSortText, whose key for Upradeable is Text/DeckEditor/SortType/Upgradable, as CardSortHelper's
		// and CollectionsPopup's (it asked for ".../Upradeable", which no text has)
		[Fact]
		public void TheSortPopupNamesTheUpgradeableSortByItsText()
		{
			// Registers the text under the key the popup must ask for, in the language the
			// repository uses.
			DB.LocalizationDataRepository.RegisterText("Text/DeckEditor/SortType/Upgradable", "Upgradeable", DB.LocalizationDataRepository.TargetLanguage);
			var assets = new GameObject("Assets");
			// An inactive holder, so the prefab itself is never live and FindObjectOfType finds
			// only the opened copy.
			assets.SetActive(false);
			var prefab = SceneObjects.Build("CardSortPopup", typeof(ClientMV.UI.CardSortPopup), assets);
			prefab.AddComponent<CanvasGroup>();
			// Build lays out the popup's children. The test adds the components the popup looks up
			// on them.
			prefab.transform.Find("Background").gameObject.AddComponent<EventTrigger>();
			var sample = prefab.transform.Find("SampleButton").gameObject;
			sample.AddComponent<StateSelector_V3>();
			SceneObjects.Build("Text", typeof(Text), sample);
			Resources.Folder["Prefabs/UI/Modal/CardSortPopup"] = prefab;
			GameSystem.RegisterModule(new ModalModule());

			new ModalModule.OpenCardSortPopup { Current = SortType.Rarity, List = new List<SortType> { SortType.Rarity, SortType.Upradeable } }.Dispatch();
			var content = UnityEngine.Object.FindObjectOfType<ClientMV.UI.CardSortPopup>().transform.Find("Content");
			// Child 1 is the second sort in the list, Upradeable.
			Assert.Equal("Upgradeable", content.GetChild(1).GetComponentInChildren<Text>().text);
		}
	}
}
