using System;
using System.Collections.Generic;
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
	// Faults the shop sweep (round 2) mended, each through the shop scene's module on the game-server stand-in.
	[Collection("Engine")]
	public class ShopSweepTest
	{
		public ShopSweepTest()
		{
			BundleResources.LocalPath = AppDomain.CurrentDomain.BaseDirectory;
			DB.PreAssetBundleInit();
			DB.PostAssetBundleInit();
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
			var data = new ServerDataModule();
			using (var net = new Connected(user, data, new ShopModule(), new CardModule()))
			{
				net.PumpUntil(() => data.User != null);
				var root = new GameObject("Root");
				SceneObjects.Build("ShopCamera", typeof(Camera), root);
				SceneObjects.Build("PopupCanvas", typeof(Canvas), root);
				SceneObjects.Build("ShopUI_V2", typeof(ShopUI));
				try { GameSystem.DynamicRegisterModule("ShopSceneModule"); } catch (NullReferenceException) { } // registered; its indicators need the MainUI scene's modules and the scene's tabs
				var query = new ShopSceneModule.RefreshQuery(DB.ShopItemDataRepository.Data["Gem_Pack"].ShopName);
				Assert.True(query.Query());
			}
		}
	}
}
