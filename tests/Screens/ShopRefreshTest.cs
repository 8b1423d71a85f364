using System;
using System.Collections.Generic;
using ClientMV;
using ClientMV.Data;
using DrasaBex;
using EvtaRel;
using EvtaRel.EpochDateBorder;
using GameServer;
using IxmeZa;
using Melvezo;
using SELRINOR.Network;
using Tests.Network;
using Xunit;
using Assert = Xunit.Assert;

namespace Tests.Screens
{
	// The shop scene (ShopSceneModule) enters the shop and reads it (ShopModule.Enter, ReadAll) when it opens and after
	// each purchase; its refresh button (ShopItemGroup, through the ResetShopItem handler) calls ShopModule.Refresh;
	// ToyModule asks ShopModule.CheckBuyableItem before an in-app payment.
	[Collection("Engine")]
	public class ShopRefreshTest
	{
		private static readonly List<string[]> Parcel = new List<string[]> { new[] { "money", "Gold", "100" } };

		public ShopRefreshTest()
		{
			BundleResources.LocalPath = AppDomain.CurrentDomain.BaseDirectory;
			DB.PreAssetBundleInit();
			DB.PostAssetBundleInit();
		}

		/// <summary>
		/// Logs in and registers ShopModule, then runs job while the connection is still open.
		/// </summary>
		private static void Run(UserState user, Action<Connected, ShopModule, ServerDataModule> job)
		{
			var data = new ServerDataModule();
			using (var net = new Connected(user, data))
			{
				net.PumpUntil(() => data.User != null);
				GameSystem.DynamicRegisterModule("ShopModule");
				job(net, GameSystem.FindModule<ShopModule>(), data);
			}
		}

		// A shop of yesterday gets today's items on reading (the day the refresh button's RefreshQuery expects).
		[Fact]
		public void ReadingTheShopOnANewDayGivesTheDaysItemsAndSpecialOffers()
		{
			var user = new UserState(7, "tester", 3);
			user.AddShopItem("Offer_A", ShopType.SpecialOffer, "Gem", 100, Parcel, 1);
			user.AddShopItem("Offer_B", ShopType.SpecialOffer, "Gem", 100, Parcel, 1);
			// The shop's start date is one day before today, so reading the shop rolls it over to
			// a new day.
			user.AddShop(ShopType.SpecialOffer, 1, UserState.ShopToday() - 1, null, null, 0);
			Run(user, (net, shop, data) =>
			{
				List<string> offers = null;
				shop.Enter();
				shop.ReadAll(result => offers = result);
				net.PumpUntil(() => offers != null);
				Assert.Equal(new[] { "Offer_B" }, offers);
				// Today is computed with the shop border and the account's timezone offset, which
				// is how startDate is expected to be stored.
				var today = EpochDate<BorderShop>.FromTimestamp(Timestamp.FromDateTime(DateTime.UtcNow, Timezone.UTC), data.User.Account.TryRead().timezoneOffset);
				Assert.Equal(today, shop.GetShop(ShopType.SpecialOffer).startDate);
			});
		}

		// The refresh price as the refresh button reads it (ShopData: by the day's refreshes done): two refreshes cost
		// the first two prices; each draws the items not on sale.
		[Fact]
		public void RefreshingTakesThePriceOfTheDaysRefreshAndRerollsTheShop()
		{
			ShopData refresh = DB.ShopDataRepository.Find(ShopType.SpecialOps);
			// RefreshPrice holds one price per refresh of the day, separated by slashes. For
			// example, "50/100" charges 50 for the first refresh and 100 for the second.
			int[] prices = Array.ConvertAll(refresh.RefreshPrice.Split('/'), int.Parse);
			var user = new UserState(7, "tester", 3);
			// The gold is exactly the sum of both prices, so a balance of 0 shows that each
			// refresh was charged its own price.
			user.SetMoney(refresh.RefreshMoneyType, prices[0] + prices[1], 0);
			user.AddShopItem("Ops_A", ShopType.SpecialOps, "Gold", 10, Parcel, 1);
			user.AddShopItem("Ops_B", ShopType.SpecialOps, "Gold", 10, Parcel, 1);
			// The shop starts today, so reading it does not roll the day over and reset
			// refreshCount.
			user.AddShop(ShopType.SpecialOps, 1, UserState.ShopToday(), refresh.RefreshMoneyType, refresh.RefreshPrice, refresh.RefreshMaxCount);
			Run(user, (net, shop, data) =>
			{
				int refreshed = 0;
				// Both refreshes are sent without waiting, and the pump below waits for both
				// callbacks.
				shop.Refresh(ShopType.SpecialOps, () => refreshed++);
				shop.Refresh(ShopType.SpecialOps, () => refreshed++);
				net.PumpUntil(() => refreshed == 2);
				Assert.Equal(0, data.User.Money.ReadByKey(MoneyType.FromRawValue(refresh.RefreshMoneyType)).free);
				Assert.Equal(2, shop.GetShop(ShopType.SpecialOps).refreshCount);
				// The catalog is a JSON array stored as a string and is compared as written.
				Assert.Equal("[\"Ops_A\"]", shop.GetShop(ShopType.SpecialOps).catalog);
			});
		}

		// An item past its sale period is refused with the reason (ToyModule's fail path); one on sale passes.
		[Fact]
		public void CheckBuyableAnswersWhetherTheItemIsOnSaleNow()
		{
			var user = new UserState(7, "tester", 3);
			user.AddShopItem("Gem_Pack", ShopType.GemRecharge, "Cash", 0, Parcel, 1);
			user.AddShopItem("Old_Pack", ShopType.GemRecharge, "Cash", 0, Parcel, 1);
			user.SetShopItemPeriod("Old_Pack", DateTime.UtcNow.AddDays(-30), DateTime.UtcNow.AddDays(-1));
			Run(user, (net, shop, data) =>
			{
				bool buyable = false;
				string refused = null;
				// The prefix makes a refusal of the on-sale item fail the StartsWith check below.
				shop.CheckBuyableItem("Gem_Pack", () => buyable = true, reason => refused = "Gem_Pack " + reason);
				shop.CheckBuyableItem("Old_Pack", () => refused = "bought", reason => refused = reason);
				// This wait relies on the answers arriving in the order they were asked, so
				// Gem_Pack's answer has already set buyable.
				net.PumpUntil(() => refused != null);
				Assert.True(buyable);
				Assert.StartsWith("NOT_ON_SALE", refused);
			});
		}
	}
}
