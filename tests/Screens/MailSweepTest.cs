using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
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
using UnityEngine;
using UnityEngine.StandIn;
using UnityEngine.UI;
using Xunit;
using TabUI = ClientMV.UI.Tab.TabUI;

namespace Tests.Screens
{
	// Faults found by the mail, attendance and news sweep: each test takes the job that failed.
	[Collection("Engine")]
	public class MailSweepTest
	{
		/// <summary>
		/// Keeps the last message of each kind for the asserts.
		/// </summary>
		private class Listener : Melvezo.Module
		{
			public ModalModule.OpenMailRewardCall Opened;
			public MailBoxUIMessage.UpdateMailDataList Updated;
			public AttendanceCheckMessage.UpdateAttendanceCheckPopup Attendance;
			public ModalModule.OpenAttendanceRewardPopup Reward;

			[Handler] private void On(ModalModule.OpenMailRewardCall msg) { Opened = msg; }
			[Handler] private void On(MailBoxUIMessage.UpdateMailDataList msg) { Updated = msg; }
			[Handler] private void On(AttendanceCheckMessage.UpdateAttendanceCheckPopup msg) { Attendance = msg; }
			[Handler] private void On(ModalModule.OpenAttendanceRewardPopup msg) { Reward = msg; }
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
			user.AddRandomBox("RandomBox_Epic", new Dictionary<string, int> { ["ThorJaneFoster"] = 1 }, 2);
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
				// The 50 "cashGem" arrive as paid gems, in cash and not in free.
				Assert.Equal(50, data.User.Money.ReadByKey(MoneyType.Gem).cash);
				Assert.Equal(1, data.User.Card.ReadByKey(CardName.FromRawValue("ThorJaneFoster")).extra);
				// The box's card is last because "randomBox" is the parcel's last entry.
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
			// Six days were taken, the last yesterday, so today's is day 7. That is the sheet's
			// last day, hence CurrentIndex 7 and IsLastReward.
			user.AddAttendanceReward("Weekly", "Weekly_A", UserState.AttendanceToday() - 1, 6, new List<string[]> { new[] { "money", "Gold", "50" } });
			var data = new ServerDataModule();
			var listener = new Listener();
			using (var net = new Connected(user, data, listener))
			{
				net.PumpUntil(() => data.User != null);
				GameSystem.RegisterModule(new AttendanceCheckModule());
				new AttendanceCheckModule.RefreshCall { IsWeekly = true }.Dispatch();
			}
			// The popup update is handled during Dispatch, so the listener holds it after the
			// connection is closed.
			AttendanceRewardInfo info = listener.Attendance.RewardInfo;
			Assert.Equal(new object[] { AttendanceRewardType.Weekly, "Weekly_A", 7, false, true },
				new object[] { info.AttendanceRewardType, info.RewardNameKey, info.CurrentIndex, info.IsReceive, info.IsLastReward });
		}

		// A claimed attendance reward (AttendanceCheckMessage.RequestReward -> Login.ReceiveAttendanceReward) is shown: the
		// answer's parcel opens ModalModule's attendance reward popup with the kind and day.
		[Fact]
		public void AClaimedAttendanceRewardIsShown()
		{
			var user = new UserState(7, "tester", 5);
			// Three days were taken, the last yesterday, so the claim is day 4 and the reward is
			// the 100 gold.
			user.AddAttendanceReward("Monthly", "Monthly_A", UserState.AttendanceToday() - 1, 3, new List<string[]> { new[] { "money", "Gold", "100" } });
			var data = new ServerDataModule();
			var listener = new Listener();
			using (var net = new Connected(user, data, listener))
			{
				net.PumpUntil(() => data.User != null);
				GameSystem.RegisterModule(new AttendanceCheckModule());
				new AttendanceCheckMessage.RequestReward { IsWeekly = false, RewardNameKey = "Monthly_A", currentIndex = 4 }.Dispatch();
				net.PumpUntil(() => listener.Reward != null);
			}
			var reward = Assert.Single(listener.Reward.Rewards);
			Assert.Equal(new object[] { AttendanceRewardType.Monthly, 4, "Gold", 100 }, new object[] { listener.Reward.Type, listener.Reward.Index, reward.ProductName, reward.Count });
		}

		// a tab toggle of its own event: the stand-in's Instantiate hands a prefab's event on to each copy (Unity copies it)
		private class TabMenuToggle : Toggle
		{
			protected override void Awake()
			{
				base.Awake();
				// A fresh event per copy means a listener added to one tab is not also called by
				// the other.
				onValueChanged = new ToggleEvent();
			}
		}

		private static GameObject Child(GameObject parent, string name, params Type[] components)
		{
			// RectTransform goes first because the UI components added after it need one.
			var go = new GameObject(name, components.Prepend(typeof(RectTransform)).ToArray());
			go.transform.SetParent(parent.transform);
			return go;
		}

		// AttendanceCheckPopup_new's prefab, which ModalModule opens: the objects AttendanceCheckPopup looks up, its tabs
		// (Monthly, Weekly) made by TabUI from the tab menu prefab; status selectors without statuses
		private static void BuildAttendancePopup()
		{
			var assets = new GameObject("Assets");
			// Keeping the templates inactive holds off their Awake. It also keeps FindObjectOfType
			// from finding them, so only the opened copy is found.
			assets.SetActive(false);
			var tab = Child(assets, "TabMenu_Skyblue40_Number", typeof(TabMenuToggle), typeof(StatusSelector));
			Child(tab, "Text", typeof(Text));
			Child(tab, "Line", typeof(Image));
			// Building with AttendanceCheckPopup makes the child objects it looks up. That
			// component is then swapped for AttendanceCheckPopup_new, the one ModalModule opens.
			var popup = SceneObjects.Build("AttendanceCheckPopup_new", typeof(AttendanceCheckPopup), assets);
			// DestroyImmediate removes the old component at once. Destroy would leave it until the
			// frame's end, beside the new one.
			UnityEngine.Object.DestroyImmediate(popup.GetComponent<AttendanceCheckPopup>());
			popup.AddComponent<AttendanceCheckPopup_new>();
			// The private serialized field gets two names: the first tab is Monthly and the second
			// Weekly.
			typeof(TabUI).GetField("toggleNames", BindingFlags.Instance | BindingFlags.NonPublic).SetValue(popup.GetComponentInChildren<TabUI>(true), new List<string> { "Monthly", "Weekly" });
			popup.transform.Find("Button_GetReward").gameObject.AddComponent<StatusSelector>();
			foreach (var bonus in new[] { "AttendanceGroup_Monthly/AttendanceBonusItem", "AttendanceGroup_Weekly/AttendanceBonusItem" }.Select(path => popup.transform.Find(path).gameObject))
			{
				bonus.AddComponent<StatusSelector>();
				Child(bonus, "Icon_RewardItem", typeof(Image));
				Child(bonus, "Text_EventSubject", typeof(Text));
				Child(bonus, "Text_EventComment", typeof(Text));
			}
			var statuses = typeof(StatusSelector).GetField("statusList", BindingFlags.Instance | BindingFlags.NonPublic);
			foreach (var selector in assets.GetComponentsInChildren<StatusSelector>(true))
				statuses.SetValue(selector, Activator.CreateInstance(statuses.FieldType));
			// These keys are what Resources.Load finds. They are removed in finally so later tests
			// don't get these prefabs.
			Resources.Folder["Prefabs/UI/TabMenu_Skyblue40_Number"] = tab;
			Resources.Folder["Prefabs/UI/Modal/AttendanceCheckPopup_new"] = popup;
		}

		// The attendance popup (AttendanceCheckMessage.ShowAttendanceCheckPopup, the home menu's attendance button) opens on
		// its monthly tab, whose selection asks the module for the tab's reward info (RefreshCall); its reward button claims
		// today's reward with it.
		[Fact]
		public void TheAttendancePopupsRewardButtonClaimsTodaysReward()
		{
			var user = new UserState(7, "tester", 5);
			user.AddAttendanceReward("Monthly", "Monthly_A", UserState.AttendanceToday() - 1, 3, new List<string[]> { new[] { "money", "Gold", "100" } });
			var data = new ServerDataModule();
			EngineLoop.Start("MailSweepTest", "MainUI");
			try
			{
				BuildAttendancePopup();
				using (var net = new Connected(user, data, new ModalModule()))
				{
					net.PumpUntil(() => data.User != null);
					GameSystem.RegisterModule(new AttendanceCheckModule());
					new AttendanceCheckMessage.ShowAttendanceCheckPopup().Dispatch();
					var popup = UnityEngine.Object.FindObjectOfType<AttendanceCheckPopup_new>();
					popup.transform.Find("Button_GetReward").GetComponent<Button>().onClick.Invoke();
					// The claim is done once the monthly index moves from 3 to 4.
					net.PumpUntil(() => data.User.AttendanceReward.ReadByKey(AttendanceRewardType.Monthly).index == 4);
					Assert.Equal(100, data.User.Money.ReadByKey(MoneyType.Gold).free);
				}
			}
			finally
			{
				EngineLoop.Quit();
				Resources.Folder.Remove("Prefabs/UI/TabMenu_Skyblue40_Number");
				Resources.Folder.Remove("Prefabs/UI/Modal/AttendanceCheckPopup_new");
			}
		}
	}
}
