/*
 * Tests buying a bundle of a card's copies with gold through the client's shop module against a
 * local server. The constructor loads the game data, and Buy builds a user with the bundle's price
 * minus a given shortfall in gold, the card-by-gold shop item and the card's rarity. It then
 * connects, buys one bundle and waits for a later read before returning. Each test checks the
 * server's user state afterwards.
 */
using System;
using System.Collections.Generic;
using ClientMV;
using ClientMV.Data;
using ClientMV.UI;
using EvtaRel;
using GameServer;
using IxmeZa;
using Melvezo;
using SELRINOR.Network;
using Tests.Network;
using Xunit;

namespace Tests.Screens
{
	// The card purchase popup (ModalModule.OpenCardPurchasePopup, from the acquirable stage popup's buy button) sells a
	// card's copies by gold in bundles of the CommonConstants CardByGold<rarity>Bundle sizes at the ShopItemData
	// CardByGold<rarity> price; its buttons call ShopModule.BuyCardByGold, which asks the server's Shop.BuyCardByGold.
	[Collection("Engine")]
	public class ShopCardTest
	{
		private const string Card = "SpiderManPeterParker";

		/// <summary>
		/// Game data must be loaded here, before Buy reads the card, shop item and constants
		/// repositories.
		/// </summary>
		public ShopCardTest()
		{
			BundleResources.LocalPath = AppDomain.CurrentDomain.BaseDirectory;
			DB.PreAssetBundleInit();
			DB.PostAssetBundleInit();
		}

		private static CardPurchasePopup.SellData Buy(int goldShort, out ServerDataModule data)
		{
			// The rarity picks both the shop item key and the bundle size key, as "CardByGold" +
			// rarity + "Bundle1".
			string rarity = DB.CardDataRepository.GetCardData(Card).rarity.ToString();
			ShopItemData item = DB.ShopItemDataRepository.Data["CardByGold" + rarity];
			var sell = new CardPurchasePopup.SellData(Card, DB.CommonConstants["CardByGold" + rarity + "Bundle1"], item, item.Count);
			var user = new UserState(7, "tester", 3);
			// A goldShort of 0 leaves exactly the price, so the purchase empties the gold; a
			// goldShort of 1 leaves one short, so the server refuses.
			user.SetMoney(sell.MoneyType, sell.Price - goldShort, 0);
			user.AddShopItem(item.Name, ShopType.CardByGold, item.ShopPriceType, item.ShopPrice, new List<string[]>(), item.Count);
			user.SetCardRarity(Card, rarity);
			data = new ServerDataModule();
			using (var net = new Connected(user, data, new CardModule()))
			{
				var server = data;
				net.PumpUntil(() => server.User != null);
				GameSystem.DynamicRegisterModule("ShopModule");
				var shop = GameSystem.FindModule<ShopModule>();
				shop.BuyCardByGold(sell.CardName, sell.Count);
				bool read = false;
				// BuyCardByGold takes no callback, so the test waits for this later answer
				// instead.
				shop.ReadAll(result => read = true); // answered after the purchase
				net.PumpUntil(() => read);
			}
			return sell;
		}

		[Fact]
		public void BuyingABundleTakesItsGoldAndGivesTheCopies()
		{
			var sell = Buy(0, out ServerDataModule data);
			var card = data.User.Card.ReadByKey(CardName.FromRawValue(Card));
			// The assertion expects one copy of the bundle to become the card itself and the rest
			// to count as extra.
			Assert.Equal(sell.Count - 1, card.extra);
			Assert.Equal(0, data.User.Money.ReadByKey(MoneyType.Gold).free);
			Assert.Equal(DB.ShopItemDataRepository.Data["CardByGoldCommon"].Count - 1, data.User.ShopItem.ReadByKey("CardByGoldCommon").availableCount);
		}

		[Fact]
		public void BuyingWithTooLittleGoldIsRefused()
		{
			var sell = Buy(1, out ServerDataModule data);
			Assert.Null(data.User.Card.ReadByKey(CardName.FromRawValue(Card)));
			Assert.Equal(sell.Price - 1, data.User.Money.ReadByKey(MoneyType.Gold).free);
		}
	}
}
