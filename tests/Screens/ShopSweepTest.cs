using System;
using System.Collections.Generic;
using System.Linq;
using ClientMV;
using ClientMV.Data;
using ClientMV.UI.Shop;
using EvtaRel;
using GameServer;
using IxmeZa;
using Melvezo;
using SELRINOR.Network;
using Tests.Network;
using UnityEngine;
using Xunit;
using Assert = Xunit.Assert;

namespace Tests.Screens
{
	// Faults the shop sweep mended, each through the shop scene's module on the game-server stand-in.
	[Collection("Engine")]
	public class ShopSweepTest
	{
		public ShopSweepTest()
		{
			BundleResources.LocalPath = AppDomain.CurrentDomain.BaseDirectory;
			DB.PreAssetBundleInit();
			DB.PostAssetBundleInit();
		}

		// The shop scene's module (ShopSceneModule, registered by the shop scene's ModuleSetup) with the scene objects it looks up.
		private static Connected OpenShop(UserState user, ServerDataModule data)
		{
			var net = new Connected(user, data, new ShopModule(), new CardModule(), new MailModule());
			net.PumpUntil(() => data.User != null);
			var root = new GameObject("Root");
			SceneObjects.Build("ShopCamera", typeof(Camera), root);
			SceneObjects.Build("PopupCanvas", typeof(Canvas), root);
			SceneObjects.Build("ShopUI_V2", typeof(ShopUI));
			try { GameSystem.DynamicRegisterModule("ShopSceneModule"); } catch (NullReferenceException) { } // registered; its indicators need the MainUI scene's modules and the scene's tabs
			return net;
		}

		// Data/ShopItemData named the shipped items' shops MoneyShop, GemShop and DailyShop, shops no ShopType names: a shop
		// item's click (BaseShopItem.OnClick) first asks the shop scene's RefreshQuery of the item's ShopName, which threw
		// on the missing shop row, so the gem pack's detail popup never opened. Today's gem recharge shop answers it.
		[Fact]
		public void PressingTheGemPackAsksItsOwnShopWhetherItIsToday()
		{
			var user = new UserState(7, "tester", 5);
			user.AddShopItem("Gem_Pack", ShopType.GemRecharge, "Cash", 0, new List<string[]> { new[] { "money", "Gem", "100" } }, 1);
			user.AddShop(ShopType.GemRecharge, 1, UserState.ShopToday(), null, null, 0);
			using (OpenShop(user, new ServerDataModule()))
			{
				Assert.True(new ShopSceneModule.RefreshQuery(DB.ShopItemDataRepository.Data["Gem_Pack"].ShopName).Query());
			}
		}

		// The chest key purchase popup (PersonalChestUI's buy) lets a personal chest be bought with fewer keys than its price
		// when the gems pay for the rest (RandomBoxPersonalChestKeyData's ExchangeRate a key); its buy button dispatches the
		// shop scene's BuyShopItem. The stand-in refused any price above the keys held.
		[Fact]
		public void APersonalChestShortOfKeysIsBoughtWithTheGemsForTheMissingKeys()
		{
			ShopItemData chest = DB.ShopItemDataRepository.Data["PersonalChest_Hero"];
			PersonalChestKeyData key = DB.RandomBoxDataRepository.GetPersonalChestKeyData(chest.ShopPriceType);
			var user = new UserState(7, "tester", 5);
			user.SetMoney(chest.ShopPriceType, chest.ShopPrice - 1, 0);
			user.SetMoney(key.ExchangeMoneyType, key.ExchangeRate, 0);
			user.SetChestKeyExchange(chest.ShopPriceType, key.ExchangeMoneyType, key.ExchangeRate);
			user.AddCardBox("PersonalChest_Hero", new Dictionary<string, int> { ["SpiderManPeterParker"] = 3, ["BlackPantherTChalla"] = 1 }, 2);
			user.AddShopItem(chest.Name, chest.ShopName, chest.ShopPriceType, chest.ShopPrice, new List<string[]> { new[] { "cardBox", "PersonalChest_Hero", "1" } }, chest.Count);
			var data = new ServerDataModule();
			using (var net = OpenShop(user, data))
			{
				bool? bought = null;
				new ShopMessage.BuyShopItem(GameSystem.FindModule<ShopModule>().GetShopItemUIData(chest.Name), () => bought = true, () => bought = false).Dispatch();
				net.PumpUntil(() => bought != null);
				Assert.True(bought);
				Assert.Equal(0, data.User.Money.ReadByKey(MoneyType.FromRawValue(key.ExchangeMoneyType)).free);
				Assert.Equal(0, data.User.Money.ReadByKey(MoneyType.FromRawValue(chest.ShopPriceType)).free);
			}
		}

		// A personal chest reset the server refuses (here a chest the user has no box of yet), asked by the chest popup's
		// reset (PersonalChestUI.ResetChest): the top bar's back button, locked while the reset is asked, is pressable again.
		[Fact]
		public void APersonalChestResetTheServerRefusesLeavesTheBackButtonPressable()
		{
			ShopItemData chest = DB.ShopItemDataRepository.Data["PersonalChest_Hero"];
			var user = new UserState(7, "tester", 5);
			user.AddShopItem(chest.Name, chest.ShopName, chest.ShopPriceType, chest.ShopPrice, new List<string[]> { new[] { "cardBox", "PersonalChest_Hero", "1" } }, chest.Count);
			using (var net = OpenShop(user, new ServerDataModule()))
			{
				var back = SceneObjects.Build("UserProfile", typeof(ClientMV.UI.UserProfile)).transform.Find("Button_Back").GetComponent<UnityEngine.UI.Button>();
				new PersonalChestUI.ResetChest { ShopItemUIData = GameSystem.FindModule<ShopModule>().GetShopItemUIData(chest.Name) }.Dispatch();
				Assert.False(back.interactable);
				net.PumpUntil(() => back.interactable);
			}
		}

		// A card pack (a RandomBox product) bought in the shop (RandomBoxDetailPopup's buy, through the shop scene's
		// BuyShopItem) shows the cards of the purchase's receipt (MailModule.PopItemPurchased). The stand-in refused the
		// shop parcel's randomBox row (UNSUPPORTED_PARCEL).
		[Fact]
		public void BuyingACardPackShowsTheCardsItOpenedTo()
		{
			ShopItemData pack = DB.ShopItemDataRepository.Data["RandomBox_Normal"];
			var user = new UserState(7, "tester", 5);
			user.SetMoney(pack.ShopPriceType, pack.ShopPrice, 0);
			user.AddRandomBox(pack.GetFirst().Name, new Dictionary<string, int> { ["SpiderManPeterParker"] = 3, ["BlackPantherTChalla"] = 1 }, 3);
			user.AddShopItem(pack.Name, pack.ShopName, pack.ShopPriceType, pack.ShopPrice, new List<string[]> { new[] { "randomBox", pack.GetFirst().Name, "1" } }, pack.Count);
			var data = new ServerDataModule();
			using (var net = OpenShop(user, data))
			{
				var cards = new List<string>();
				bool? bought = null;
				new ShopMessage.BuyShopItem(GameSystem.FindModule<ShopModule>().GetShopItemUIData(pack.Name), () =>
				{
					cards = GameSystem.FindModule<MailModule>().PopItemPurchased(pack.Name).Select(x => x.ProductName).ToList();
					bought = true;
				}, () => bought = false).Dispatch();
				net.PumpUntil(() => bought != null);
				Assert.True(bought);
				Assert.Equal(3, cards.Count);
				Assert.Equal(3, cards.Distinct().Sum(card => data.User.Card.ReadByKey(CardName.FromRawValue(card)).extra + 1));
			}
		}
	}
}
