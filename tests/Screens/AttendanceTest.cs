using System;
using System.Collections.Generic;
using ClientMV;
using EvtaRel;
using GameServer;
using Melvezo;
using SELRINOR.Network;
using Tests.Network;
using Xunit;

namespace Tests.Screens
{
	// StartSceneModule registers AttendanceCheckModule once logged in; the attendance popup's reward button dispatches
	// AttendanceCheckMessage.RequestReward, which the module sends as the server's Login.ReceiveAttendanceReward.
	[Collection("Engine")]
	public class AttendanceTest
	{
		private class PopupListener : Module
		{
			public bool Shown;

			[Handler]
			private void OnShow(AttendanceCheckMessage.ShowAttendanceCheckPopup msg)
			{
				Shown = true;
			}
		}

		private static void Claim(int lastDate, Func<ServerDataModule, AttendanceCheckModule, bool> until, out ServerDataModule data, out bool popupShown)
		{
			var user = new UserState(7, "tester", 5);
			user.AddAttendanceReward("Monthly", "Monthly_A", lastDate, 3, new List<string[]> { new[] { "money", "Gold", "100" } });
			data = new ServerDataModule();
			var popup = new PopupListener();
			using (var net = new Connected(user, data, popup))
			{
				// Out parameters cannot be used inside lambdas, so the pump conditions read this
				// local copy.
				var server = data;
				net.PumpUntil(() => server.User != null);
				var attendance = new AttendanceCheckModule();
				GameSystem.RegisterModule(attendance);
				new AttendanceCheckModule.AutoRewardCall().Dispatch();
				// Read before the reward request, so it reflects only the auto check.
				popupShown = popup.Shown;
				new AttendanceCheckMessage.RequestReward { IsWeekly = false, RewardNameKey = "Monthly_A", currentIndex = 4 }.Dispatch();
				bool fenced = false; // answered after any request sent before it
				// An empty seen list serves as a fence. Success and error both set the flag, so a
				// failed reply cannot leave the pump waiting forever.
				net.Rpc.Card.AddSeenAsync(new List<CardName>(), r => fenced = true, e => fenced = true);
				net.PumpUntil(() => fenced && until(server, attendance));
			}
		}

		[Fact]
		public void ClaimingTodaysAttendanceBringsTheRewardAndMarksItReceived()
		{
			bool popupShown;
			// A last claim of yesterday leaves today open: 100 Gold arrives and the index moves
			// from 3 to 4.
			Claim(UserState.AttendanceToday() - 1, (d, a) => a.IsMonthlyRewardReceived(), out ServerDataModule data, out popupShown);
			Assert.True(popupShown);
			Assert.Equal(100, data.User.Money.ReadByKey(MoneyType.Gold).free);
			Assert.Equal(4, data.User.AttendanceReward.ReadByKey(AttendanceRewardType.Monthly).index);
		}

		// received today already: no popup, and the claim is not sent again
		[Fact]
		public void ASecondClaimTheSameDayIsIgnored()
		{
			bool popupShown;
			// The condition is always true, so only the fence ends the pump.
			Claim(UserState.AttendanceToday(), (d, a) => true, out ServerDataModule data, out popupShown);
			Assert.False(popupShown);
			// No gold entry exists at all, since the claim never reached the server.
			Assert.Null(data.User.Money.ReadByKey(MoneyType.Gold));
			Assert.Equal(3, data.User.AttendanceReward.ReadByKey(AttendanceRewardType.Monthly).index);
		}
	}
}
