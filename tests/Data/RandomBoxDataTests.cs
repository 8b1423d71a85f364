/*
 * Loads random box and personal chest data from the test binaries and checks pickup lists, chest
 * counts and ratios, and key exchange data. It also covers unknown names: an unknown box gives
 * null, while an unknown chest's count is 1, not 0.
 */
using System;
using ClientMV.Data;
using IxmeZa;
using Xunit;

namespace Tests.Data
{
	// Engine collection: runs alone, as BundleResources.LocalPath is static.
	[Collection("Engine")]
	public class RandomBoxDataTests
	{
		// Random boxes and personal chests load from the four Data/RandomBox* files.
		[Fact]
		public void RandomBoxesAndPersonalChestsAnswerFromTheirDataFiles()
		{
			BundleResources.LocalPath = AppDomain.CurrentDomain.BaseDirectory;
			var boxes = new RandomBoxDataRepository();

			Assert.Equal(new[] { "BlackPantherTChalla", "SpiderManPeterParker" }, boxes.GetRandomBoxData("RandomBox_Epic").GetPickupCardNameList());
			Assert.Equal(new[] { "BlackPantherTChalla", "SpiderManPeterParker" }, boxes.GetRandomBoxData("RandomBox_Normal").GetPickupCardNameList());
			Assert.Null(boxes.GetRandomBoxData("NoSuchBox"));

			var chest = boxes.GetPersonalChest("PersonalChest_Hero");
			Assert.Equal(3, chest.CardCountDic["SpiderManPeterParker"]);
			Assert.Equal(150, chest.CardRatioDic["BlackPantherTChalla"]);
			Assert.Equal(2, boxes.GetPersonalChestCount("PersonalChest_Hero"));
			// A chest name with no entry counts as 1, not 0.
			Assert.Equal(1, boxes.GetPersonalChestCount("NoSuchChest"));
			Assert.Equal("Gem", boxes.GetPersonalChestKeyData("KeyForChest1Hero").ExchangeMoneyType);
		}
	}
}
