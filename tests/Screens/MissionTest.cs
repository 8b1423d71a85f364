/*
 * Daily mission rewards are claimed through DailyMissionMainModule on a connected scripted user.
 * RewardListener keeps the last reward popup and the last popup refresh, so a test can pump until
 * the refresh arrives and then check the server document and the completed list.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using ClientMV;
using ClientMV.DailyMission;
using ClientMV.UI.Modal;
using GameServer;
using IxmeZa;
using Melvezo;
using SELRINOR.Network;
using Tests.Network;
using Xunit;

namespace Tests.Screens
{
	[Collection("Engine")]
	public class MissionTest
	{
		/// <summary>
		/// Keeps only the last message of each kind.
		/// </summary>
		private class RewardListener : Module
		{
			public ModalModule.OpenMailRewardCall Opened;
			public DailyMissionPopup.Show Refreshed;

			[Handler]
			private void OnOpen(ModalModule.OpenMailRewardCall call)
			{
				Opened = call;
			}

			[Handler]
			private void OnShow(DailyMissionPopup.Show show)
			{
				Refreshed = show;
			}
		}

		// the game reads Data/DailyMissionData once logged in (LoginModule's LoginSuccessMessage)
		public MissionTest()
		{
			BundleResources.LocalPath = AppDomain.CurrentDomain.BaseDirectory;
		}

		// DailyMissionMainModule.ShowRewardsAll: the server marks the mission rewarded and gives its reward; the
		// DAILYMISSION_REWARD receipt is popped and shown, and the popup refreshed.
		[Fact]
		public void ClaimingADailyMissionRewardBringsItIntoTheUserDocument()
		{
			var user = new UserState(7, "tester", 5);
			// The mission has progress 3 of a goal of 3, so it is reached, and it carries a 50
			// Gold reward.
			user.AddDailyMission("Mission_A", 3, 3, new List<string[]> { new[] { "money", "Gold", "50" } });
			var data = new ServerDataModule();
			var rewards = new RewardListener();
			using (var net = new Connected(user, data, new MailModule(), new DailyMissionMainModule(), rewards))
			{
				net.PumpUntil(() => data.User != null);
				new LoginModule.LoginSuccessMessage().Dispatch();
				var missions = GameSystem.FindModule<DailyMissionMainModule>();
				// Passes the names of the currently completed missions, which here is only
				// Mission_A.
				missions.ShowRewardsAll(missions.GetCompletedMissions().Select(m => m.Data.Name).ToList());
				// The refresh comes last, after the reward popup, so both messages are present
				// once this returns.
				net.PumpUntil(() => rewards.Refreshed != null);

				Assert.Equal(50, data.User.Money.ReadByKey(EvtaRel.MoneyType.Gold).free);
				Assert.NotNull(data.User.DailyMission.ReadByKey("Mission_A").rewardedTime);
				var gold = Assert.Single(rewards.Opened.RewardDataList);
				Assert.Equal(50, gold.Count);
				Assert.True(rewards.Refreshed.IsRefresh);
				// Once rewarded, Mission_A no longer counts as completed.
				Assert.Empty(missions.GetCompletedMissions());
			}
		}

		// what "get all" claims: the missions whose objective is reached, from their MinLevel on (Mission_B: 10)
		[Fact]
		public void OnlyReachedMissionsOfTheUsersLevelAreCompleted()
		{
			var user = new UserState(7, "tester", 5);
			user.AddDailyMission("Mission_A", 3, 3, new List<string[]>());
			// Mission_B's progress of 1 of 1 is reached but falls under its MinLevel; Mission_C's
			// 2 of 5 is not reached.
			user.AddDailyMission("Mission_B", 1, 1, new List<string[]>());
			user.AddDailyMission("Mission_C", 2, 5, new List<string[]>());
			var data = new ServerDataModule();
			var missions = new DailyMissionMainModule();
			using (var net = new Connected(user, data, missions))
			{
				net.PumpUntil(() => data.User != null);
				new LoginModule.LoginSuccessMessage().Dispatch();

				Assert.Equal("Mission_A", Assert.Single(missions.GetCompletedMissions()).Data.Name);
			}
		}
	}
}
