using System;
using System.Collections.Generic;
using ClientMV;
using ClientMV.Data;
using EvtaRel;
using GameServer;
using IxmeZa;
using Melvezo;
using SELRINOR.Network;
using Tests.Network;
using Xunit;

namespace Tests.Screens
{
	// The test menu's buttons whose Testing calls the game-server stand-in refused as unknown.
	[Collection("Engine")]
	public class TestMenuSweepTest
	{
		// The attendance menu's "Add Attendance +1" and "Reset Today" (TestingModule.AddAttendance, ResetAttendance(false)): the
		// sheet moves on by the count given, then today's attendance is undone, so the attendance module finds the reward not received.
		[Fact]
		public void TheAttendanceButtonsMoveTheSheetAndUndoToday()
		{
			var user = new UserState(7, "tester", 5);
			user.AddAttendanceReward("Weekly", "Weekly_A", UserState.AttendanceToday(), 3, new List<string[]> { new[] { "money", "Gold", "100" } });
			var data = new ServerDataModule();
			var attendance = new AttendanceCheckModule();
			using (var net = new Connected(user, data, attendance))
			{
				net.PumpUntil(() => data.User != null);
				GameSystem.DynamicRegisterModule("TestingModule");
				GameSystem.FindModule<TestingModule>().AddAttendance(2);
				GameSystem.FindModule<TestingModule>().ResetAttendance(false);
				net.PumpUntil(() => !attendance.IsWeeklyRewardReceived());
				Assert.Equal(5, data.User.AttendanceReward.ReadByKey(AttendanceRewardType.Weekly).index);
			}
		}

		// The test menu's "Reset Tutorial Shop Product" (TestingModule.ClearShopPurchaseRecord, which then refreshes the shops
		// by ForceRefreshShop, the "Reset Shop" button's call): the sold-out item is for sale again and the shop gets a new catalog, no refresh price taken.
		[Fact]
		public void ClearingAPurchaseRecordPutsTheItemBackAndRefreshesTheShop()
		{
			var user = new UserState(7, "tester", 5);
			user.SetMoney("Gold", 100, 0);
			user.AddShopItem("GoldShop_Card_A", "GoldShop", "Gold", 100, new List<string[]> { new[] { "money", "Gem", "1" } }, 1);
			user.AddShop("GoldShop", 1, UserState.ShopToday(), "Gem", "50", 1);
			user.BuyShopItem("GoldShop_Card_A");
			var data = new ServerDataModule();
			using (var net = new Connected(user, data))
			{
				net.PumpUntil(() => data.User != null);
				GameSystem.DynamicRegisterModule("TestingModule");
				GameSystem.FindModule<TestingModule>().ClearShopPurchaseRecord("GoldShop_Card_A");
				net.PumpUntil(() => data.User.Shop.ReadByKey("GoldShop").shopId == 2);
				Assert.Equal((1, 0), (data.User.ShopItem.ReadByKey("GoldShop_Card_A").availableCount, data.User.Shop.ReadByKey("GoldShop").refreshCount));
			}
		}

		// The trial stages' "Reset All" (TestingModule.ForceResetOperation) on a trial already reset today, and "Reset All
		// Event Stages" (TestingModule.ResetEventMode, every event stage of the game's data): the trial's progress starts over
		// and the played event stage has no clear left.
		[Fact]
		public void TheStageResetButtonsStartTheTrialAndTheEventStagesOver()
		{
			BundleResources.LocalPath = AppDomain.CurrentDomain.BaseDirectory;
			DB.PreAssetBundleInit();
			DB.PostAssetBundleInit();
			var user = new UserState(7, "tester", 5);
			user.SetTrialOpponents(UserState.TrialTypeId, "[]");
			user.ResetTrial(UserState.TrialTypeId, "operation");
			user.SetStoryProgress("operation", "300002");
			user.AddEventStage("400001", 3, 2);
			var data = new ServerDataModule();
			using (var net = new Connected(user, data))
			{
				net.PumpUntil(() => data.User != null);
				GameSystem.DynamicRegisterModule("TestingModule");
				GameSystem.FindModule<TestingModule>().ResetEventMode();
				GameSystem.FindModule<TestingModule>().ForceResetOperation();
				net.PumpUntil(() => data.User.Stage.ReadByKey(EnumImpl<StageType>.FromRawValue("operation")).maxFinished == null);
				Assert.Equal(0, data.User.EventStageRecord.ReadByKey("400001").todayProgress);
			}
		}

		// The event quest menu's "Clear Event Quest" (TestingModule.AddQuestObjectiveCount) and "Reset Event Quest"
		// (ResetEventQuest), and "Get Complete Leaders" (AddCompletedLeader): the quest's objective gets the count up to its limit and starts over;
		// the leaders the user lacks are given.
		[Fact]
		public void TheQuestAndLeaderButtonsChangeTheQuestsAndLeaders()
		{
			var user = new UserState(7, "tester", 5);
			user.AddEventQuest("EventGroup_Opening", "EventQuest_Win3", 1, 3, new List<string[]> { new[] { "money", "Gold", "300" } });
			user.GameLeaders.AddRange(new[] { "PlayerMale01", "LokiLaufeyson" });
			user.AddLeader("PlayerMale01");
			var data = new ServerDataModule();
			using (var net = new Connected(user, data))
			{
				net.PumpUntil(() => data.User != null);
				GameSystem.DynamicRegisterModule("TestingModule");
				var objective = new QuestKey(QuestType.Mission, "EventQuest_Win3");
				bool shown = false;
				GameSystem.FindModule<TestingModule>().AddQuestObjectiveCount("EventGroup_Opening", "EventQuest_Win3", ObjectiveType.WinMode, null, 5, () => shown = true);
				net.PumpUntil(() => shown);
				Assert.Equal(3, data.User.Quest.ReadByKey(objective).progress);
				GameSystem.FindModule<TestingModule>().ResetEventQuest();
				GameSystem.FindModule<TestingModule>().AddCompletedLeader();
				net.PumpUntil(() => data.User.Leader.ReadByKey(LeaderName.FromRawValue("LokiLaufeyson")) != null);
				Assert.Equal(0, data.User.Quest.ReadByKey(objective).progress);
			}
		}

		// The arena menu's "Arena PVP Win +1" in a competition arena, "Challenge Score" and "Challenge Win Count" (TestingModule's
		// IncreaseRankingArenaWin, SetChallengeScore, SetChallengeDailyWinCount): the ranking arena's season counts the win,
		// the challenge's season record takes the score and the challenge module finds today's wins.
		[Fact]
		public void TheArenaButtonsChangeTheRankingAndChallengeRecords()
		{
			var user = new UserState(7, "tester", 5);
			user.AddSeasonRecord("rankingPVP", "Rookie", 1, 3, 1);
			user.AddChallengeRecord("challenge:1", "Rookie", 0);
			var data = new ServerDataModule();
			var challenge = new ChallengeModule();
			using (var net = new Connected(user, data, challenge))
			{
				net.PumpUntil(() => data.User != null);
				GameSystem.DynamicRegisterModule("TestingModule");
				GameSystem.FindModule<TestingModule>().IncreaseRankingArenaWin();
				GameSystem.FindModule<TestingModule>().SetChallengeScore(40);
				GameSystem.FindModule<TestingModule>().SetChallengeDailyWinCount(3);
				net.PumpUntil(() => challenge.GetWinCount() == 3);
				Assert.Equal((4, 40), (data.User.SeasonRecord.ReadByKey("rankingPVP").win, data.User.ChallengeSeasonRecord.ReadByKey("challenge:1").tierScore));
			}
		}

		// The guild menu's "Set Guild Level", "Add Guild Exp", "Add Dummy Users", "Remove Card Request" and "Set Donation
		// Count" (TestingModule's SetGuildLevel, AddGuildExp, JoinDummyUserToGuild, RemoveGuildCardRequest,
		// SetDailyCardDonationCount): the guild module's next sync finds the guild a level up with the rest of the exp and the
		// new members; the card request is gone and today's donations are the count set.
		[Fact]
		public void TheGuildButtonsChangeTheGuild()
		{
			var world = new World();
			var alice = new UserState(1, "alice", 15, world);
			world.AddGuild("guild_1", "Knights", alice);
			world.GuildRequiredExps[3] = 40;
			world.CardRequestSizes["SpiderManPeterParker"] = 2;
			alice.AddCard("SpiderManPeterParker", 1);
			alice.RequestCard(0, "SpiderManPeterParker");
			var data = new ServerDataModule();
			var guild = new GuildModule();
			using (var net = new Connected(alice, data, guild))
			{
				net.PumpUntil(() => data.User != null);
				GameSystem.DynamicRegisterModule("TestingModule");
				var testing = GameSystem.FindModule<TestingModule>();
				testing.SetGuildLevel(3);
				testing.AddGuildExp(50);
				testing.JoinDummyUserToGuild(2);
				testing.RemoveGuildCardRequest();
				testing.SetDailyCardDonationCount(4);
				bool synced = false;
				guild.ForceSync(caches => synced = true, error => { });
				net.PumpUntil(() => synced);
				Assert.Equal((4, 10, 3), (guild.LevelExp.level, guild.LevelExp.exp, guild.UserCount));
				Assert.Equal((null, 4), (data.User.CardRequest.TryRead(), data.User.GuildDailyStorage.TryRead().cardDonationCount));
			}
		}
	}
}
