using System.Collections.Generic;
using ClientMV;
using ClientMV.Protocol;
using EvtaRel;
using GameServer;
using Melvezo;
using SELRINOR.Network;
using Tests.Network;
using Xunit;

namespace Tests.Screens
{
	// The shop scene's ModuleSetup registers ShopModule by name; its buy button (ShopSceneModule's BuyShopItem handler)
	// calls ShopModule.Buy, which asks the server's Shop.Buy.
	[Collection("Engine")]
	public class ShopBuyTest
	{
		/// <summary>
		/// Sets the user's gold and stocks two items, logs in and buys itemName, then returns true
		/// if the purchase succeeded and false if it was refused. The card costs 300 Gold and two
		/// are on sale.
		/// </summary>
		private static bool? Buy(int gold, out ServerDataModule data, string itemName = "GoldShop_Card_A")
		{
			var user = new UserState(7, "tester", 3);
			user.SetMoney("Gold", gold, 0);
			user.AddShopItem("GoldShop_Card_A", "GoldShop", "Gold", 300, new List<string[]> { new[] { "card", "Card_A", "1" } }, 2);
			user.AddShopItem("Gem_Pack", "GemRecharge", "Cash", 0, new List<string[]> { new[] { "money", "Gem", "100" } }, 1); // as Data/ShopItemData: Cash 0, a ToyProductId
			data = new ServerDataModule();
			using (var net = new Connected(user, data))
			{
				// An out parameter can't be used inside a lambda, so the lambda reads this local
				// copy instead.
				var server = data;
				// Waits for the login to finish so the server holds the user before the module is
				// registered.
				net.PumpUntil(() => server.User != null);
				GameSystem.DynamicRegisterModule("ShopModule");
				bool? bought = null;
				GameSystem.FindModule<ShopModule>().Buy(itemName, false, () => bought = true, () => bought = false);
				net.PumpUntil(() => bought != null);
				return bought;
			}
		}

		[Fact]
		public void BuyingWithEnoughGoldTakesThePriceAndGivesTheCard()
		{
			Assert.True(Buy(500, out ServerDataModule data));
			// 500 less the 300 price leaves 200.
			Assert.Equal(200, data.User.Money.ReadByKey(MoneyType.Gold).free);
			Assert.NotNull(data.User.Card.ReadByKey(CardName.FromRawValue("Card_A")));
			// Two were on sale and one was bought, so one is left.
			Assert.Equal(1, data.User.ShopItem.ReadByKey("GoldShop_Card_A").availableCount);
		}

		[Fact]
		public void BuyingWithTooLittleGoldIsRefusedAndChangesNothing()
		{
			// 100 is below the 300 price.
			Assert.False(Buy(100, out ServerDataModule data));
			Assert.Equal(100, data.User.Money.ReadByKey(MoneyType.Gold).free);
			Assert.Null(data.User.Card.ReadByKey(CardName.FromRawValue("Card_A")));
		}

		// an item paid with real money comes only through the store's billing, which the stand-in answers unpaid
		[Fact]
		public void ARealMoneyItemIsRefused()
		{
			// The gold is not used, because the item is priced in Cash.
			Assert.False(Buy(500, out ServerDataModule data, "Gem_Pack"));
			Assert.Null(data.User.Money.ReadByKey(MoneyType.Gem));
			Assert.Equal(1, data.User.ShopItem.ReadByKey("Gem_Pack").availableCount);
		}

		// ToyModule's billing restore (ShopModule.BillingRestore, at login and on entering the shop on a phone): nothing
		// to restore, answered (its answer comes before the next call's)
		[Fact]
		public void TheBillingRestoreIsAnsweredWithNothingToRestore()
		{
			var user = new UserState(7, "tester", 3);
			var data = new ServerDataModule();
			using (var net = new Connected(user, data))
			{
				net.PumpUntil(() => data.User != null);
				GameSystem.DynamicRegisterModule("ShopModule");
				string failed = null;
				bool? checkedAfter = null;
				GameSystem.FindModule<ShopModule>().BillingRestore(() => { }, reason => failed = reason);
				// The restore's success callback does nothing visible, so the test waits for this
				// later answer instead.
				GameSystem.FindModule<ShopModule>().CheckBuyableItem("Gem_Pack", () => checkedAfter = true, reason => checkedAfter = false);
				net.PumpUntil(() => checkedAfter != null);
				Assert.Null(failed);
			}
		}
	}
}
