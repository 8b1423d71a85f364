using System;
using System.Collections.Generic;
using ClientMV;
using ClientMV.DailyMission;
using ClientMV.Data;
using ClientMV.ReddotIndicator;
using ClientMV.UI;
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
	// The MainUI scene registers the reddot modules with the modules they read (ReddotIndicatorModule.InitModule finds
	// them); ReddotController starts the indicators once logged in (LoginSuccessMessage) and keeps them from the user
	// document's table updates: a mail that comes in turns the mail indicator on, receiving it turns it off.
	[Collection("Engine")]
	public class ReddotTest
	{
		public ReddotTest()
		{
			BundleResources.LocalPath = AppDomain.CurrentDomain.BaseDirectory;
			DB.PreAssetBundleInit();
			DB.PostAssetBundleInit();
		}

		[Fact]
		public void ANewMailTurnsTheMailIndicatorOnAndReceivingItTurnsItOff()
		{
			var user = new UserState(7, "tester", 3);
			var data = new ServerDataModule();
			var reddot = new ReddotIndicatorModule();
			using (var net = new Connected(user, data, new PlayerPrefsModule(), new ShopModule(), new DailyMissionMainModule(), new MailModule(),
				new CardModule(), new CollectionModule(), new EventNewsModule(), reddot, new ReddotController(), new MailBoxUIController()))
			{
				net.PumpUntil(() => data.User != null);
				new LoginModule.LoginSuccessMessage().Dispatch();
				user.AddMail("Gift", "For you", new List<string[]> { new[] { "money", "Gold", "300" } });
				bool synced = false;
				GameSystem.FindModule<MailModule>().Sync(() => synced = true);
				net.PumpUntil(() => synced);
				Assert.True(reddot.GetContentStatus(IndicatorData.Mail));

				var box = new MailBoxUIMessage.GetMailDataList();
				Assert.True(box.Query());
				new MailBoxUIMessage.RequestMailReward { MailUIData = Assert.Single(box.MailDataList) }.Dispatch();
				net.PumpUntil(() => !reddot.GetContentStatus(IndicatorData.Mail));
			}
		}
	}
}
