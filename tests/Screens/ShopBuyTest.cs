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
		private static bool? Buy(int gold, out ServerDataModule data)
		{
			var user = new UserState(7, "tester", 3);
			user.SetMoney("Gold", gold, 0);
			user.AddShopItem("GoldShop_Card_A", "GoldShop", "Gold", 300, new List<string[]> { new[] { "card", "Card_A", "1" } }, 2);
			data = new ServerDataModule();
			using (var net = new Connected(user, data))
			{
				var server = data;
				net.PumpUntil(() => server.User != null);
				GameSystem.DynamicRegisterModule("ShopModule");
				bool? bought = null;
				GameSystem.FindModule<ShopModule>().Buy("GoldShop_Card_A", false, () => bought = true, () => bought = false);
				net.PumpUntil(() => bought != null);
				return bought;
			}
		}

		[Fact]
		public void BuyingWithEnoughGoldTakesThePriceAndGivesTheCard()
		{
			Assert.True(Buy(500, out ServerDataModule data));
			Assert.Equal(200, data.User.Money.ReadByKey(MoneyType.Gold).free);
			Assert.NotNull(data.User.Card.ReadByKey(CardName.FromRawValue("Card_A")));
			Assert.Equal(1, data.User.ShopItem.ReadByKey("GoldShop_Card_A").availableCount);
		}

		[Fact]
		public void BuyingWithTooLittleGoldIsRefusedAndChangesNothing()
		{
			Assert.False(Buy(100, out ServerDataModule data));
			Assert.Equal(100, data.User.Money.ReadByKey(MoneyType.Gold).free);
			Assert.Null(data.User.Card.ReadByKey(CardName.FromRawValue("Card_A")));
		}
	}
}
