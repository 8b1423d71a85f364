using System;
using ClientMV;
using ClientMV.DailyMission;
using ClientMV.Data;
using ClientMV.ReddotIndicator;
using GameServer;
using IxmeZa;
using Melvezo;
using SELRINOR.Network;
using Tests.Network;
using Xunit;
using ZenviRen;
using ZenviRen.ReddotIndicator;

namespace Tests.Screens
{
	// The ZenviRen copy's classes the running program reaches (ReddotController, CollectionModule, CardCollectionsModule...).
	[Collection("Engine")]
	public class ZenviRenSweepTest
	{
		public ZenviRenSweepTest()
		{
			BundleResources.LocalPath = AppDomain.CurrentDomain.BaseDirectory;
			DB.PreAssetBundleInit();
			DB.PostAssetBundleInit();
		}

		// ReddotController's login fill left out the indicators that the daily mission table's handler keeps (trial,
		// challenge, arena, special ops, daily stage): a special mission reward ready at login (owning a card of the Hard
		// chapter's card collection) was not marked until a card, story or daily mission changed.
		[Fact]
		public void ASpecialMissionRewardReadyAtLoginIsMarked()
		{
			var user = new UserState(7, "tester", 5);
			user.AddCard("ThorThorOdinson", 1);
			var data = new ServerDataModule();
			var reddot = new ReddotIndicatorModule();
			using (var net = new Connected(user, data, new PlayerPrefsModule(), new ShopModule(), new DailyMissionMainModule(),
				new MailModule(), new CardModule(), new CollectionModule(), new EventNewsModule(), reddot, new ReddotController(), new CardRenewalModule()))
			{
				net.PumpUntil(() => data.User != null);
				// Nothing else in this test changes a card, story or daily mission. The mark can
				// only come from the login fill.
				new LoginModule.LoginSuccessMessage().Dispatch();
				Assert.True(reddot.GetContentStatus(IndicatorData.SpecialMission));
			}
		}
	}
}
