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
	// Faults found by the mail, attendance and news sweep: each test takes the job that failed.
	[Collection("Engine")]
	public class MailSweepTest
	{
		private class Listener : Module
		{
			public ModalModule.OpenMailRewardCall Opened;
			public MailBoxUIMessage.UpdateMailDataList Updated;
			public AttendanceCheckMessage.UpdateAttendanceCheckPopup Attendance;

			[Handler] private void On(ModalModule.OpenMailRewardCall msg) { Opened = msg; }
			[Handler] private void On(MailBoxUIMessage.UpdateMailDataList msg) { Updated = msg; }
			[Handler] private void On(AttendanceCheckMessage.UpdateAttendanceCheckPopup msg) { Attendance = msg; }
		}

		public MailSweepTest()
		{
			BundleResources.LocalPath = AppDomain.CurrentDomain.BaseDirectory;
			DB.PreAssetBundleInit();
			DB.PostAssetBundleInit();
		}

		// The mail box's receive button (MailBoxUIMessage.RequestMailReward -> Mail.DeliverParcel) on a mail of a leader, a
		// title, paid gems and a random box: all come in, the box opened into its cards, which name the box (the client plays
		// its opening), and the mail is gone.
		[Fact]
		public void AMailsLeaderTitleGemsAndRandomBoxComeIn()
		{
			var user = new UserState(7, "tester", 3);
			user.SetRandomBox("RandomBox_Epic", new List<string[]> { new[] { "card", "ThorJaneFoster", "2" } });
			user.AddMail("Gift", "For you", new List<string[]> { new[] { "leader", "LokiLaufeyson" }, new[] { "title", "Title_1" }, new[] { "cashGem", "50" },
				new[] { "randomBox", "RandomBox_Epic", "1" } });
			var data = new ServerDataModule();
			var listener = new Listener();
			using (var net = new Connected(user, data, new MailModule(), new MailBoxUIController(), listener))
			{
				net.PumpUntil(() => data.User != null);
				var box = new MailBoxUIMessage.GetMailDataList();
				Assert.True(box.Query());
				new MailBoxUIMessage.RequestMailReward { MailUIData = Assert.Single(box.MailDataList) }.Dispatch();
				net.PumpUntil(() => listener.Updated != null);

				Assert.NotNull(data.User.Leader.ReadByKey(LeaderName.FromRawValue("LokiLaufeyson")));
				Assert.Single(data.User.Title.ReadAll());
				Assert.Equal(50, data.User.Money.ReadByKey(MoneyType.Gem).cash);
				Assert.Equal(1, data.User.Card.ReadByKey(CardName.FromRawValue("ThorJaneFoster")).extra);
				var card = Assert.IsType<MailCardRewardData>(listener.Opened.RewardDataList.Last());
				Assert.Equal("RandomBox_Epic", card.RandomName);
				Assert.Empty(data.User.Mail.ReadAll());
			}
		}

		// The attendance popup's weekly tab (AttendanceCheckModule.RefreshCall, IsWeekly) gets its reward info from the
		// weekly sheet (Data/WeeklyLoginRewardData): the sheet's seventh day is its last.
		[Fact]
		public void TheAttendancePopupsWeeklyTabGetsItsSheetsLastDay()
		{
			var user = new UserState(7, "tester", 5);
			user.AddAttendanceReward("Weekly", "Weekly_A", UserState.AttendanceToday() - 1, 6, new List<string[]> { new[] { "money", "Gold", "50" } });
			var data = new ServerDataModule();
			var listener = new Listener();
			using (var net = new Connected(user, data, listener))
			{
				net.PumpUntil(() => data.User != null);
				GameSystem.RegisterModule(new AttendanceCheckModule());
				new AttendanceCheckModule.RefreshCall { IsWeekly = true }.Dispatch();
			}
			AttendanceRewardInfo info = listener.Attendance.RewardInfo;
			Assert.Equal(new object[] { AttendanceRewardType.Weekly, "Weekly_A", 7, false, true },
				new object[] { info.AttendanceRewardType, info.RewardNameKey, info.CurrentIndex, info.IsReceive, info.IsLastReward });
		}
	}
}
