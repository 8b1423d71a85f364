using System;
using System.Collections.Generic;
using System.Linq;
using ClientMV;
using ClientMV.Data;
using ClientMV.UI;
using ClientMV.UI.Modal;
using EvtaRel;
using GameServer;
using IxmeZa;
using Melvezo;
using SELRINOR.Network;
using Tests.Network;
using Xunit;

namespace Tests.Screens
{
	// The mail box (MailBoxPopup asks MailBoxUIController for its mails; a mail's receive button dispatches
	// MailBoxUIMessage.RequestMailReward): MailModule.Deliver asks the server's Mail.DeliverParcel, the reward is shown
	// from the mail's parcelOutput (OpenMailRewardCall), then Mail.Remove takes the mail and the box is updated.
	[Collection("Engine")]
	public class MailBoxTest
	{
		private class MailBoxListener : Module
		{
			public ModalModule.OpenMailRewardCall Opened;
			public MailBoxUIMessage.UpdateMailDataList Updated;

			[Handler]
			private void OnOpen(ModalModule.OpenMailRewardCall call)
			{
				Opened = call;
			}

			[Handler]
			private void OnUpdate(MailBoxUIMessage.UpdateMailDataList msg)
			{
				Updated = msg;
			}
		}

		public MailBoxTest()
		{
			BundleResources.LocalPath = AppDomain.CurrentDomain.BaseDirectory;
			DB.PreAssetBundleInit();
			DB.PostAssetBundleInit();
		}

		[Fact]
		public void ReceivingAMailBringsItsRewardAndTheMailIsGone()
		{
			var user = new UserState(7, "tester", 3);
			user.AddMail("Gift", "For you", new List<string[]> { new[] { "money", "Gold", "300" }, new[] { "card", "SpiderManPeterParker", "1" } });
			var data = new ServerDataModule();
			var listener = new MailBoxListener();
			using (var net = new Connected(user, data, new MailModule(), new MailBoxUIController(), listener))
			{
				net.PumpUntil(() => data.User != null);
				var box = new MailBoxUIMessage.GetMailDataList();
				Assert.True(box.Query());

				new MailBoxUIMessage.RequestMailReward { MailUIData = Assert.Single(box.MailDataList) }.Dispatch();
				net.PumpUntil(() => listener.Updated != null);

				Assert.Equal(new[] { "Gold 300", "SpiderManPeterParker 1" }, listener.Opened.RewardDataList.Select(r => r.ProductName + " " + r.Count));
				Assert.Equal(300, data.User.Money.ReadByKey(MoneyType.Gold).free);
				Assert.Equal(1, data.User.Card.ReadByKey(CardName.FromRawValue("SpiderManPeterParker")).level);
				Assert.Empty(data.User.Mail.ReadAll());
				Assert.Empty(listener.Updated.MailDataList);
			}
		}
	}
}
