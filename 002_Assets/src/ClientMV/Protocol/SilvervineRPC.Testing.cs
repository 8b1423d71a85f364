/*
 * Exposes the calls under route "Testing" through a TestingHandler that is created the first time
 * Testing is read and reused after that. Every method builds the Testing_*.Arg of the same name,
 * passing its parameters in declared order, and sends it with connection.SendAsync. The result
 * returns through callback, and a LogicError returns through errorCallback. None of the methods
 * check their arguments, so strings, counts and amounts reach the request exactly as given. Many
 * calls carry an empty Arg, and for those the method-name string alone decides which operation is
 * requested.
 */
using System;
using DrasaBex;
using EvtaRel;

namespace ClientMV.Protocol
{
	public partial class SilvervineRPC
	{
		/// <summary>
		/// Stays null until Testing is first read.
		/// </summary>
		private TestingHandler testingHandler;

		public TestingHandler Testing
		{
			// Lazy creation means the handler captures the connection value current at the first
			// read and keeps it.
			get { return testingHandler ?? (testingHandler = new TestingHandler(connection)); }
		}

		public class TestingHandler
		{
			/// <summary>
			/// The connection is assigned only in the constructor and is readonly afterwards.
			/// </summary>
			private readonly ISilvervineConnection connection;

			public TestingHandler(ISilvervineConnection connection)
			{
				this.connection = connection;
			}

			/// <summary>
			/// AddAllLeader and AddAllTitle both send an empty Arg, so only the method names
			/// "AddAllLeader" and "AddAllTitle" tell them apart.
			/// </summary>
			public void AddAllLeaderAsync(Action<Testing_AddAllLeader.Ret> callback, Action<LogicError> errorCallback)
			{
				connection.SendAsync<Testing_AddAllLeader.Arg, Testing_AddAllLeader.Ret>("Testing", "AddAllLeader", new Testing_AddAllLeader.Arg(), callback, errorCallback);
			}

			public void AddAllTitleAsync(Action<Testing_AddAllTitle.Ret> callback, Action<LogicError> errorCallback)
			{
				connection.SendAsync<Testing_AddAllTitle.Arg, Testing_AddAllTitle.Ret>("Testing", "AddAllTitle", new Testing_AddAllTitle.Arg(), callback, errorCallback);
			}

			/// <summary>
			/// AddAndUseBoosterTicket and AddBoosterTicket take the same single boosterPackKey and
			/// differ only in their method strings, so swapping those strings would swap the calls
			/// without a compile error.
			/// </summary>
			public void AddAndUseBoosterTicketAsync(string boosterPackKey, Action<Testing_AddAndUseBoosterTicket.Ret> callback, Action<LogicError> errorCallback)
			{
				connection.SendAsync<Testing_AddAndUseBoosterTicket.Arg, Testing_AddAndUseBoosterTicket.Ret>("Testing", "AddAndUseBoosterTicket", new Testing_AddAndUseBoosterTicket.Arg(boosterPackKey), callback, errorCallback);
			}

			/// <summary>
			/// count is forwarded unchanged, so 0 or a negative number is sent as it is.
			/// </summary>
			public void AddAttendanceAsync(int count, Action<Testing_AddAttendance.Ret> callback, Action<LogicError> errorCallback)
			{
				connection.SendAsync<Testing_AddAttendance.Arg, Testing_AddAttendance.Ret>("Testing", "AddAttendance", new Testing_AddAttendance.Arg(count), callback, errorCallback);
			}

			public void AddBoosterTicketAsync(string boosterPackKey, Action<Testing_AddBoosterTicket.Ret> callback, Action<LogicError> errorCallback)
			{
				connection.SendAsync<Testing_AddBoosterTicket.Arg, Testing_AddBoosterTicket.Ret>("Testing", "AddBoosterTicket", new Testing_AddBoosterTicket.Arg(boosterPackKey), callback, errorCallback);
			}

			/// <summary>
			/// The Arg receives (missionName, count) in that order; missionName is a free string
			/// that this code does not check.
			/// </summary>
			public void AddDailyMissionObjectiveCountAsync(string missionName, int count, Action<Testing_AddDailyMissionObjectiveCount.Ret> callback, Action<LogicError> errorCallback)
			{
				connection.SendAsync<Testing_AddDailyMissionObjectiveCount.Arg, Testing_AddDailyMissionObjectiveCount.Ret>("Testing", "AddDailyMissionObjectiveCount", new Testing_AddDailyMissionObjectiveCount.Arg(missionName, count), callback, errorCallback);
			}

			/// <summary>
			/// AddExp and AddGuildExp share the same int amount signature and differ only in their
			/// method strings.
			/// </summary>
			public void AddExpAsync(int amount, Action<Testing_AddExp.Ret> callback, Action<LogicError> errorCallback)
			{
				connection.SendAsync<Testing_AddExp.Arg, Testing_AddExp.Ret>("Testing", "AddExp", new Testing_AddExp.Arg(amount), callback, errorCallback);
			}

			public void AddGuildExpAsync(int amount, Action<Testing_AddGuildExp.Ret> callback, Action<LogicError> errorCallback)
			{
				connection.SendAsync<Testing_AddGuildExp.Arg, Testing_AddGuildExp.Ret>("Testing", "AddGuildExp", new Testing_AddGuildExp.Arg(amount), callback, errorCallback);
			}

			public void AddLeaderAsync(string leaderName, Action<Testing_AddLeader.Ret> callback, Action<LogicError> errorCallback)
			{
				connection.SendAsync<Testing_AddLeader.Arg, Testing_AddLeader.Ret>("Testing", "AddLeader", new Testing_AddLeader.Arg(leaderName), callback, errorCallback);
			}

			/// <summary>
			/// moneyType is a plain string rather than an enum, so any spelling compiles and is
			/// sent as written, and amount is not checked for sign.
			/// </summary>
			public void AddMoneyAsync(string moneyType, int amount, Action<Testing_AddMoney.Ret> callback, Action<LogicError> errorCallback)
			{
				connection.SendAsync<Testing_AddMoney.Arg, Testing_AddMoney.Ret>("Testing", "AddMoney", new Testing_AddMoney.Arg(moneyType, amount), callback, errorCallback);
			}

			/// <summary>
			/// Five values go into the Arg in order; groupName, questName and objectiveTarget are
			/// all strings, so the compiler cannot catch two of them being transposed, whereas
			/// objectiveType is a typed enum.
			/// </summary>
			public void AddQuestObjectiveCountAsync(string groupName, string questName, ObjectiveType objectiveType, string objectiveTarget, int count, Action<Testing_AddQuestObjectiveCount.Ret> callback, Action<LogicError> errorCallback)
			{
				connection.SendAsync<Testing_AddQuestObjectiveCount.Arg, Testing_AddQuestObjectiveCount.Ret>("Testing", "AddQuestObjectiveCount", new Testing_AddQuestObjectiveCount.Arg(groupName, questName, objectiveType, objectiveTarget, count), callback, errorCallback);
			}

			/// <summary>
			/// The Clear* calls for BlitzPVP, CardGrind and RankingPVP each send an empty Arg; only
			/// the method name differs.
			/// </summary>
			public void ClearBlitzPVPRecordAsync(Action<Testing_ClearBlitzPVPRecord.Ret> callback, Action<LogicError> errorCallback)
			{
				connection.SendAsync<Testing_ClearBlitzPVPRecord.Arg, Testing_ClearBlitzPVPRecord.Ret>("Testing", "ClearBlitzPVPRecord", new Testing_ClearBlitzPVPRecord.Arg(), callback, errorCallback);
			}

			public void ClearCardGrindAsync(Action<Testing_ClearCardGrind.Ret> callback, Action<LogicError> errorCallback)
			{
				connection.SendAsync<Testing_ClearCardGrind.Arg, Testing_ClearCardGrind.Ret>("Testing", "ClearCardGrind", new Testing_ClearCardGrind.Arg(), callback, errorCallback);
			}

			public void ClearRankingPVPRecordAsync(Action<Testing_ClearRankingPVPRecord.Ret> callback, Action<LogicError> errorCallback)
			{
				connection.SendAsync<Testing_ClearRankingPVPRecord.Arg, Testing_ClearRankingPVPRecord.Ret>("Testing", "ClearRankingPVPRecord", new Testing_ClearRankingPVPRecord.Arg(), callback, errorCallback);
			}

			/// <summary>
			/// itemName is the only value sent and is not checked for null or empty.
			/// </summary>
			public void ClearShopPurchaseRecordAsync(string itemName, Action<Testing_ClearShopPurchaseRecord.Ret> callback, Action<LogicError> errorCallback)
			{
				connection.SendAsync<Testing_ClearShopPurchaseRecord.Arg, Testing_ClearShopPurchaseRecord.Ret>("Testing", "ClearShopPurchaseRecord", new Testing_ClearShopPurchaseRecord.Arg(itemName), callback, errorCallback);
			}

			/// <summary>
			/// ConsumeMoney takes the same (moneyType, amount) pair as AddMoney and differs only in
			/// its method string.
			/// </summary>
			public void ConsumeMoneyAsync(string moneyType, int amount, Action<Testing_ConsumeMoney.Ret> callback, Action<LogicError> errorCallback)
			{
				connection.SendAsync<Testing_ConsumeMoney.Arg, Testing_ConsumeMoney.Ret>("Testing", "ConsumeMoney", new Testing_ConsumeMoney.Arg(moneyType, amount), callback, errorCallback);
			}

			/// <summary>
			/// This request carries only productId, while Shop.DeliverInAppPurchaseDataAsync sends
			/// seven values; both use the method name "DeliverInAppPurchaseData" but under
			/// different routes.
			/// </summary>
			public void DeliverInAppPurchaseDataAsync(string productId, Action<Testing_DeliverInAppPurchaseData.Ret> callback, Action<LogicError> errorCallback)
			{
				connection.SendAsync<Testing_DeliverInAppPurchaseData.Arg, Testing_DeliverInAppPurchaseData.Ret>("Testing", "DeliverInAppPurchaseData", new Testing_DeliverInAppPurchaseData.Arg(productId), callback, errorCallback);
			}

			/// <summary>
			/// level and exp are both ints placed in the Arg with level first, so passing them in
			/// reverse order would compile without complaint.
			/// </summary>
			public void EnforceSetGuildLevelAndExpAsync(int level, int exp, Action<Testing_EnforceSetGuildLevelAndExp.Ret> callback, Action<LogicError> errorCallback)
			{
				connection.SendAsync<Testing_EnforceSetGuildLevelAndExp.Arg, Testing_EnforceSetGuildLevelAndExp.Ret>("Testing", "EnforceSetGuildLevelAndExp", new Testing_EnforceSetGuildLevelAndExp.Arg(level, exp), callback, errorCallback);
			}

			public void EnforceSetLevelAndExpAsync(int level, int exp, Action<Testing_EnforceSetLevelAndExp.Ret> callback, Action<LogicError> errorCallback)
			{
				connection.SendAsync<Testing_EnforceSetLevelAndExp.Arg, Testing_EnforceSetLevelAndExp.Ret>("Testing", "EnforceSetLevelAndExp", new Testing_EnforceSetLevelAndExp.Arg(level, exp), callback, errorCallback);
			}

			/// <summary>
			/// account is a free string sent unchanged as the only field.
			/// </summary>
			public void ForceJoinGuildAsync(string account, Action<Testing_ForceJoinGuild.Ret> callback, Action<LogicError> errorCallback)
			{
				connection.SendAsync<Testing_ForceJoinGuild.Arg, Testing_ForceJoinGuild.Ret>("Testing", "ForceJoinGuild", new Testing_ForceJoinGuild.Arg(account), callback, errorCallback);
			}

			/// <summary>
			/// count is forwarded as given, with no lower or upper bound applied.
			/// </summary>
			public void ForceDummyUserJoinGuildAsync(int count, Action<Testing_ForceDummyUserJoinGuild.Ret> callback, Action<LogicError> errorCallback)
			{
				connection.SendAsync<Testing_ForceDummyUserJoinGuild.Arg, Testing_ForceDummyUserJoinGuild.Ret>("Testing", "ForceDummyUserJoinGuild", new Testing_ForceDummyUserJoinGuild.Arg(count), callback, errorCallback);
			}

			/// <summary>
			/// The Force* calls that take no parameters each send an empty Arg, so the route plus
			/// the method string is the whole request.
			/// </summary>
			public void ForceReceiveDailyRewardAsync(Action<Testing_ForceReceiveDailyReward.Ret> callback, Action<LogicError> errorCallback)
			{
				connection.SendAsync<Testing_ForceReceiveDailyReward.Arg, Testing_ForceReceiveDailyReward.Ret>("Testing", "ForceReceiveDailyReward", new Testing_ForceReceiveDailyReward.Arg(), callback, errorCallback);
			}

			public void ForceRefreshShopAsync(Action<Testing_ForceRefreshShop.Ret> callback, Action<LogicError> errorCallback)
			{
				connection.SendAsync<Testing_ForceRefreshShop.Arg, Testing_ForceRefreshShop.Ret>("Testing", "ForceRefreshShop", new Testing_ForceRefreshShop.Arg(), callback, errorCallback);
			}

			public void ForceRemoveCardRequestAsync(Action<Testing_ForceRemoveCardRequest.Ret> callback, Action<LogicError> errorCallback)
			{
				connection.SendAsync<Testing_ForceRemoveCardRequest.Arg, Testing_ForceRemoveCardRequest.Ret>("Testing", "ForceRemoveCardRequest", new Testing_ForceRemoveCardRequest.Arg(), callback, errorCallback);
			}

			public void ForceResetInfinityAsync(Action<Testing_ForceResetInfinity.Ret> callback, Action<LogicError> errorCallback)
			{
				connection.SendAsync<Testing_ForceResetInfinity.Arg, Testing_ForceResetInfinity.Ret>("Testing", "ForceResetInfinity", new Testing_ForceResetInfinity.Arg(), callback, errorCallback);
			}

			public void ForceResetTrialAsync(Action<Testing_ForceResetTrial.Ret> callback, Action<LogicError> errorCallback)
			{
				connection.SendAsync<Testing_ForceResetTrial.Arg, Testing_ForceResetTrial.Ret>("Testing", "ForceResetTrial", new Testing_ForceResetTrial.Arg(), callback, errorCallback);
			}

			/// <summary>
			/// newProgress is a plain string passed through unchanged.
			/// </summary>
			public void ForceSetTutorialAsync(string newProgress, Action<Testing_ForceSetTutorial.Ret> callback, Action<LogicError> errorCallback)
			{
				connection.SendAsync<Testing_ForceSetTutorial.Arg, Testing_ForceSetTutorial.Ret>("Testing", "ForceSetTutorial", new Testing_ForceSetTutorial.Arg(newProgress), callback, errorCallback);
			}

			/// <summary>
			/// Each Increase* call sends one request with an empty Arg, so n calls send n separate
			/// requests.
			/// </summary>
			public void IncreaseBlitzPVPLoseAsync(Action<Testing_IncreaseBlitzPVPLose.Ret> callback, Action<LogicError> errorCallback)
			{
				connection.SendAsync<Testing_IncreaseBlitzPVPLose.Arg, Testing_IncreaseBlitzPVPLose.Ret>("Testing", "IncreaseBlitzPVPLose", new Testing_IncreaseBlitzPVPLose.Arg(), callback, errorCallback);
			}

			public void IncreaseBlitzPVPWinAsync(Action<Testing_IncreaseBlitzPVPWin.Ret> callback, Action<LogicError> errorCallback)
			{
				connection.SendAsync<Testing_IncreaseBlitzPVPWin.Arg, Testing_IncreaseBlitzPVPWin.Ret>("Testing", "IncreaseBlitzPVPWin", new Testing_IncreaseBlitzPVPWin.Arg(), callback, errorCallback);
			}

			public void IncreaseRankingArenaWinAsync(Action<Testing_IncreaseRankingArenaWin.Ret> callback, Action<LogicError> errorCallback)
			{
				connection.SendAsync<Testing_IncreaseRankingArenaWin.Arg, Testing_IncreaseRankingArenaWin.Ret>("Testing", "IncreaseRankingArenaWin", new Testing_IncreaseRankingArenaWin.Arg(), callback, errorCallback);
			}

			public void IncreaseRankingPVPLoseAsync(Action<Testing_IncreaseRankingPVPLose.Ret> callback, Action<LogicError> errorCallback)
			{
				connection.SendAsync<Testing_IncreaseRankingPVPLose.Arg, Testing_IncreaseRankingPVPLose.Ret>("Testing", "IncreaseRankingPVPLose", new Testing_IncreaseRankingPVPLose.Arg(), callback, errorCallback);
			}

			public void IncreaseRankingPVPWinAsync(Action<Testing_IncreaseRankingPVPWin.Ret> callback, Action<LogicError> errorCallback)
			{
				connection.SendAsync<Testing_IncreaseRankingPVPWin.Arg, Testing_IncreaseRankingPVPWin.Ret>("Testing", "IncreaseRankingPVPWin", new Testing_IncreaseRankingPVPWin.Arg(), callback, errorCallback);
			}

			/// <summary>
			/// all is sent as a single bool, so both choices share the "ResetAttendance" route.
			/// </summary>
			public void ResetAttendanceAsync(bool all, Action<Testing_ResetAttendance.Ret> callback, Action<LogicError> errorCallback)
			{
				connection.SendAsync<Testing_ResetAttendance.Arg, Testing_ResetAttendance.Ret>("Testing", "ResetAttendance", new Testing_ResetAttendance.Arg(all), callback, errorCallback);
			}

			public void ResetDailyMissionAsync(Action<Testing_ResetDailyMission.Ret> callback, Action<LogicError> errorCallback)
			{
				connection.SendAsync<Testing_ResetDailyMission.Arg, Testing_ResetDailyMission.Ret>("Testing", "ResetDailyMission", new Testing_ResetDailyMission.Arg(), callback, errorCallback);
			}

			/// <summary>
			/// duelType is a string here, unlike the StageType enum used by SetStoryProgress.
			/// </summary>
			public void ResetDuelDropRewardAsync(string duelType, Action<Testing_ResetDuelDropReward.Ret> callback, Action<LogicError> errorCallback)
			{
				connection.SendAsync<Testing_ResetDuelDropReward.Arg, Testing_ResetDuelDropReward.Ret>("Testing", "ResetDuelDropReward", new Testing_ResetDuelDropReward.Arg(duelType), callback, errorCallback);
			}

			public void ResetEventQuestAsync(Action<Testing_ResetEventQuest.Ret> callback, Action<LogicError> errorCallback)
			{
				connection.SendAsync<Testing_ResetEventQuest.Arg, Testing_ResetEventQuest.Ret>("Testing", "ResetEventQuest", new Testing_ResetEventQuest.Arg(), callback, errorCallback);
			}

			/// <summary>
			/// eventStageId is forwarded unchanged as the only field.
			/// </summary>
			public void ResetEventStageAsync(string eventStageId, Action<Testing_ResetEventStage.Ret> callback, Action<LogicError> errorCallback)
			{
				connection.SendAsync<Testing_ResetEventStage.Arg, Testing_ResetEventStage.Ret>("Testing", "ResetEventStage", new Testing_ResetEventStage.Arg(eventStageId), callback, errorCallback);
			}

			public void ResetRecentMatchAsync(Action<Testing_ResetRecentMatch.Ret> callback, Action<LogicError> errorCallback)
			{
				connection.SendAsync<Testing_ResetRecentMatch.Arg, Testing_ResetRecentMatch.Ret>("Testing", "ResetRecentMatch", new Testing_ResetRecentMatch.Arg(), callback, errorCallback);
			}

			/// <summary>
			/// tier is a string and tierScore an int, and the two are sent together in one Arg.
			/// </summary>
			public void SetBlitzPVPTierAsync(string tier, int tierScore, Action<Testing_SetBlitzPVPTier.Ret> callback, Action<LogicError> errorCallback)
			{
				connection.SendAsync<Testing_SetBlitzPVPTier.Arg, Testing_SetBlitzPVPTier.Ret>("Testing", "SetBlitzPVPTier", new Testing_SetBlitzPVPTier.Arg(tier, tierScore), callback, errorCallback);
			}

			/// <summary>
			/// SetChallengeDailyWinCount, SetChallengeScore and SetDailyCardDonationCount each send
			/// a single int unchanged, so negative values reach the request.
			/// </summary>
			public void SetChallengeDailyWinCountAsync(int winCount, Action<Testing_SetChallengeDailyWinCount.Ret> callback, Action<LogicError> errorCallback)
			{
				connection.SendAsync<Testing_SetChallengeDailyWinCount.Arg, Testing_SetChallengeDailyWinCount.Ret>("Testing", "SetChallengeDailyWinCount", new Testing_SetChallengeDailyWinCount.Arg(winCount), callback, errorCallback);
			}

			public void SetChallengeScoreAsync(int score, Action<Testing_SetChallengeScore.Ret> callback, Action<LogicError> errorCallback)
			{
				connection.SendAsync<Testing_SetChallengeScore.Arg, Testing_SetChallengeScore.Ret>("Testing", "SetChallengeScore", new Testing_SetChallengeScore.Arg(score), callback, errorCallback);
			}

			public void SetDailyCardDonationCountAsync(int count, Action<Testing_SetDailyCardDonationCount.Ret> callback, Action<LogicError> errorCallback)
			{
				connection.SendAsync<Testing_SetDailyCardDonationCount.Arg, Testing_SetDailyCardDonationCount.Ret>("Testing", "SetDailyCardDonationCount", new Testing_SetDailyCardDonationCount.Arg(count), callback, errorCallback);
			}

			/// <summary>
			/// SetRankingPVPTier has the same (tier, tierScore) shape as SetBlitzPVPTier and
			/// differs only in its method string.
			/// </summary>
			public void SetRankingPVPTierAsync(string tier, int tierScore, Action<Testing_SetRankingPVPTier.Ret> callback, Action<LogicError> errorCallback)
			{
				connection.SendAsync<Testing_SetRankingPVPTier.Arg, Testing_SetRankingPVPTier.Ret>("Testing", "SetRankingPVPTier", new Testing_SetRankingPVPTier.Arg(tier, tierScore), callback, errorCallback);
			}

			/// <summary>
			/// stageType is a typed enum while stageId is a free string, and both go into the Arg
			/// in that order.
			/// </summary>
			public void SetStoryProgressAsync(StageType stageType, string stageId, Action<Testing_SetStoryProgress.Ret> callback, Action<LogicError> errorCallback)
			{
				connection.SendAsync<Testing_SetStoryProgress.Arg, Testing_SetStoryProgress.Ret>("Testing", "SetStoryProgress", new Testing_SetStoryProgress.Arg(stageType, stageId), callback, errorCallback);
			}
		}
	}
}
