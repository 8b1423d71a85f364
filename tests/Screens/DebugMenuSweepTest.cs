using System;
using System.Collections.Generic;
using ClientMV;
using EvtaRel;
using EvtaRel.Duel;
using GameServer;
using Melvezo;
using SELRINOR.Network;
using Tests.Network;
using Xunit;

namespace Tests.Screens
{
	// Debug and test menu sweep: the test menu's buttons whose Testing calls the game-server stand-in did not answer.
	[Collection("Engine")]
	public class DebugMenuSweepTest
	{
		// The test menu's daily mission "Clear" (TestingModule.AddDailyMissionObjectiveCount with the mission's objective
		// count): the mission's progress reaches its limit and the menu is shown again; "Reset All Daily Mission"
		// (TestingModule.ResetDailyMission) starts it over.
		[Fact]
		public void ClearingADailyMissionFromTheTestMenuCompletesIt()
		{
			var user = new UserState(7, "tester", 5);
			// The mission's objective count is 3, with 50 gold as its reward.
			user.AddDailyMission("Mission_A", 1, 3, new List<string[]> { new[] { "money", "Gold", "50" } });
			var data = new ServerDataModule();
			using (var net = new Connected(user, data))
			{
				net.PumpUntil(() => data.User != null);
				GameSystem.DynamicRegisterModule("TestingModule");
				bool shown = false;
				// Adding 3 takes the progress straight to the limit.
				GameSystem.FindModule<TestingModule>().AddDailyMissionObjectiveCount("Mission_A", 3, () => shown = true);
				net.PumpUntil(() => shown);
				Assert.Equal(3, data.User.DailyMission.ReadByKey("Mission_A").progress);
				GameSystem.FindModule<TestingModule>().ResetDailyMission();
				// Waits until the reset has brought the progress back to 0.
				net.PumpUntil(() => data.User.DailyMission.ReadByKey("Mission_A").progress == 0);
			}
		}

		// The test menu's "Arena PVP Win +1", "Arena Tier and Star" and "Blitz Arena PVP Lose +1" (DuelRankingManagerModule's
		// IncreaseWinCall, TestingModule.SetRankingPVPTier, BlitzDuelRankingManagerModule's IncreaseBlitzLoseCall): the running
		// season's record counts the win and takes the tier and star; the blitz arena's counts the loss.
		[Fact]
		public void ArenaButtonsOfTheTestMenuChangeTheSeasonRecord()
		{
			var user = new UserState(7, "tester", 5);
			// The running season has 3 wins and 1 loss. The blitz record has none of either.
			user.AddSeasonRecord("rankingPVP", "Rookie", 1, 3, 1);
			user.AddSeasonRecord("blitzPVP", "Rookie", 1, 0, 0);
			var data = new ServerDataModule();
			using (var net = new Connected(user, data, new DuelRankingManagerModule(), new BlitzDuelRankingManagerModule()))
			{
				net.PumpUntil(() => data.User != null);
				GameSystem.DynamicRegisterModule("TestingModule");
				new DuelRankingManagerModule.IncreaseWinCall().Dispatch();
				new BlitzDuelRankingManagerModule.IncreaseBlitzLoseCall().Dispatch();
				GameSystem.FindModule<TestingModule>().SetRankingPVPTier("Hero", 2);
				// The tier is set last, so reaching "Hero" means the other two calls have been
				// answered too.
				net.PumpUntil(() => data.User.SeasonRecord.ReadByKey("rankingPVP").tier == "Hero");
				var record = data.User.SeasonRecord.ReadByKey("rankingPVP");
				// 3 wins become 4, the loss stays 1, and the tier score is the 2 that was set.
				Assert.Equal((4, 1, 2), (record.win, record.lose, record.tierScore));
				Assert.Equal(1, data.User.SeasonRecord.ReadByKey("blitzPVP").lose);
			}
		}
	

		// The test menu's "Reset All Horde Stages" (TestingModule.ForceResetInfinity) and its horde stage start past a
		// chapter's first stage (Testing.SetStoryProgress of StageType.Infinity, whose raw value was "Infinity" where the
		// stages are kept under "infinity"): the tower starts over, then its last finished stage is the one set.
		[Fact]
		public void TheHordeMenuResetsTheTowerAndSetsItsProgress()
		{
			var user = new UserState(7, "tester", 5);
			// The tower starts with 600002 as its last finished stage.
			user.SetStoryProgress("infinity", "600002");
			var data = new ServerDataModule();
			using (var net = new Connected(user, data))
			{
				net.PumpUntil(() => data.User != null);
				GameSystem.DynamicRegisterModule("TestingModule");
				GameSystem.DynamicRegisterModule("StoryHistoryModule");
				GameSystem.FindModule<TestingModule>().ForceResetInfinity();
				bool set = false;
				// Calls the Testing RPC directly with the horde stage type.
				GameSystem.FindModule<RPCModule>().Testing.SetStoryProgressAsync(StageType.Infinity, "600004", result => set = true, error => { });
				net.PumpUntil(() => set);
				var finished = new StoryHistoryModule.GetMaxFinishedQuery(DuelType.Infinity);
				Assert.True(finished.Query());
				// The last finished stage is 600004 and no run is in progress.
				Assert.Equal((600004, false), (finished.LastID, data.User.Infinity.TryRead().isPlaying));
			}
		}
	}
}
