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

		/// <summary>
		/// xUnit makes a new instance for each test, so the data is read from the test output
		/// folder before every one.
		/// </summary>
		public MailBoxTest()
		{
			BundleResources.LocalPath = AppDomain.CurrentDomain.BaseDirectory;
			DB.PreAssetBundleInit();
			DB.PostAssetBundleInit();
		}

		// opens the mail box on the user's mails, sends what the box's button makes of its mails, waits for the box's update
		private static MailBoxListener Receive(UserState user, Func<List<MailUIData>, MessageBase> button, out ServerDataModule data)
		{
			data = new ServerDataModule();
			var listener = new MailBoxListener();
			using (var net = new Connected(user, data, new MailModule(), new MailBoxUIController(), listener))
			{
				// An out parameter can't be captured by a lambda, so the module is copied into a
				// local first.
				var server = data;
				// The box is only asked once the user's document has arrived; before that it has
				// no mails to list.
				net.PumpUntil(() => server.User != null);
				var box = new MailBoxUIMessage.GetMailDataList();
				// Query is true only when a handler, here MailBoxUIController, answered and filled
				// MailDataList.
				Assert.True(box.Query());
				button(box.MailDataList).Dispatch();
				// The update comes after Mail.Remove, so waiting for it means both the reward and
				// the removal are done.
				net.PumpUntil(() => listener.Updated != null);
				return listener;
			}
		}

		[Fact]
		public void ReceivingAMailBringsItsRewardAndTheMailIsGone()
		{
			var user = new UserState(7, "tester", 3);
			user.AddMail("Gift", "For you", new List<string[]> { new[] { "money", "Gold", "300" }, new[] { "card", "SpiderManPeterParker", "1" } });
			var box = Receive(user, mails => new MailBoxUIMessage.RequestMailReward { MailUIData = Assert.Single(mails) }, out ServerDataModule data);

			// The rewards come back in the parcel's order: money first, then the card.
			Assert.Equal(new[] { "Gold 300", "SpiderManPeterParker 1" }, box.Opened.RewardDataList.Select(r => r.ProductName + " " + r.Count));
			Assert.Equal(300, data.User.Money.ReadByKey(MoneyType.Gold).free);
			Assert.Equal(1, data.User.Card.ReadByKey(CardName.FromRawValue("SpiderManPeterParker")).level);
			Assert.Empty(data.User.Mail.ReadAll());
			Assert.Empty(box.Updated.MailDataList);
		}

		// receive all (Mail.DeliverParcelMany) takes every mail but the random boxes, which stay to be opened one by one
		[Fact]
		public void ReceivingAllLeavesTheRandomBoxInTheBox()
		{
			var user = new UserState(7, "tester", 3);
			user.AddMail("Gift", "One", new List<string[]> { new[] { "money", "Gold", "100" } });
			user.AddMail("Gift", "Two", new List<string[]> { new[] { "money", "Gold", "200" } });
			// a coupon's random box (the box knows it from the reward's name it writes); MailRow wire order: templateMsg,
			// customMsg, parcelOutput, creationTime, parcelInput, customMsgTitle, expireTime
			user.Document.Add(UserState.MailTypeId, null, "{\"TemplateKey\":\"COUPON_REWARD\",\"TemplateArgs\":{}}", null, null,
				DateTimeOffset.UtcNow.ToUnixTimeSeconds(), "{\"Data\":[[\"randomBox\",\"RandomBox_Epic\",\"1\"]]}", null, null);
			var box = Receive(user, mails => new MailBoxUIMessage.RequestMailRewardAll(), out ServerDataModule data);

			// Both gold mails were taken: 100 + 200 = 300.
			Assert.Equal(300, data.User.Money.ReadByKey(MoneyType.Gold).free);
			// The coupon's random box is the one mail left, both in the box's update and on the
			// server.
			Assert.True(Assert.Single(box.Updated.MailDataList).IsRandomBox);
			Assert.Single(data.User.Mail.ReadAll());
		}
	}
}
