/*
 * Builds user documents with mails and receipts on an in-process server. Each test logs in through
 * Connected and waits until ServerDataModule holds the user. It then reads the document through
 * MailModule as the mail box and the shop do. The constructor loads the data tables each test
 * needs. Rows are added with their fields in the wire order that the comments give.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using ClientMV;
using ClientMV.Data;
using ClientMV.UI;
using GameServer;
using IxmeZa;
using SELRINOR.Network;
using Tests.Network;
using Xunit;

namespace Tests.Data
{
	// Mails and receipts of the user document (resynced from the game-server stand-in after login), read by MailModule.
	[Collection("Engine")]
	public class MailTests
	{
		/// <summary>
		/// One timestamp in Unix seconds, shared by every test of the class, for creation times.
		/// </summary>
		private static readonly long Now = DateTimeOffset.UtcNow.ToUnixTimeSeconds();

		// the game reads mails once the data tables are up
		public MailTests()
		{
			BundleResources.LocalPath = AppDomain.CurrentDomain.BaseDirectory;
			DB.PreAssetBundleInit();
			DB.PostAssetBundleInit();
		}


		// ReceiptRow wire order: templateMsg, parcelOutput, creationTime, expireTime
		private static void AddReceipt(UserState user, string templateMsg, string parcelOutput)
		{
			// Receipts expire one hour after their creation time.
			user.Document.Add(UserState.ReceiptTypeId, null, templateMsg, parcelOutput, Now, Now + 3600);
		}

		[Fact]
		public void MailsOfTheUserDocumentBecomeMailUIDataWithTheirRewards()
		{
			var user = new UserState(7, "tester", 3);
			// Two entries for the same card (2 and 1) plus one money entry.
			user.AddMail("Gift", "For you", new List<string[]> { new[] { "card", "SpiderManPeterParker", "2" }, new[] { "money", "Gold", "300" }, new[] { "card", "SpiderManPeterParker", "1" } });
			// MailRow wire order: templateMsg, customMsg, parcelOutput, creationTime, parcelInput, customMsgTitle, expireTime
			user.Document.Add(UserState.MailTypeId, null, null, "parcel already given", "{\"Data\":[[\"money\",\"Gold\",\"5\"]]}", Now, null, "Delivered", null);
			var data = new ServerDataModule();
			var mail = new MailModule();
			using (var net = new Connected(user, data, mail))
			{
				net.PumpUntil(() => data.User != null);

				// as the mail box does: the mails still to deliver, each with its parcel
				var mails = mail.GetMails().Select(row => new MailUIData(row, row.parcelInput.Data.ToList())).ToList();

				var gift = Assert.Single(mails);
				Assert.True(gift.IsInMailBox);
				Assert.Equal("Gift", gift.Title);
				Assert.Equal("For you", gift.Description);
				var products = ProductData.CreateProductDataList(new List<IEnumerable<MailRewardData>> { gift.RewardData });
				// The two entries for the card merge into one product of 3; the money entry stays
				// at 300.
				Assert.Equal(new[] { "Card SpiderManPeterParker 3", "Money Gold 300" },
					products.Select(p => p.Type + " " + p.Name + " " + p.Count));
			}
		}

		[Fact]
		public void APurchasedItemsReceiptIsPoppedWithItsRewardsAndRemovedOnTheServer()
		{
			var user = new UserState(7, "tester", 3);
			AddReceipt(user, "{\"TemplateKey\":\"DUEL_DROP_REWARD\",\"TemplateArgs\":{}}", "{\"Data\":[[\"money\",\"Gold\",\"10\"]]}");
			// Only this receipt names Gem_Pack; the drop reward receipt must survive the pop.
			AddReceipt(user, "{\"TemplateKey\":\"SHOP_ITEM_PURCHASED\",\"TemplateArgs\":{\"itemName\":\"Gem_Pack\"}}", "{\"Data\":[[\"cashGem\",\"100\"]]}");
			var data = new ServerDataModule();
			var mail = new MailModule();
			using (var net = new Connected(user, data, mail))
			{
				net.PumpUntil(() => data.User != null);

				// Takes the receipt whose template args name the item and turns its parcel output
				// into rewards: cashGem 100 becomes one Gem reward of 100.
				var rewards = mail.PopItemPurchased("Gem_Pack");

				var gem = Assert.Single(rewards);
				Assert.Equal("Gem", gem.ProductName);
				Assert.Equal(100, gem.Count);
				// The pop also removes the receipt on the server; the resynced document keeps only
				// the drop reward.
				net.PumpUntil(() => data.User.Receipt.ReadAll().Count() == 1);
				// The receipt is gone, so a second pop for the same item gives nothing.
				Assert.Empty(mail.PopItemPurchased("Gem_Pack"));
			}
		}
	}
}
