/*
 * Gives the client a set of testing shortcuts that change server-side state directly: player
 * level, money, cards, guild, attendance, missions, shop and ranking values. Each public method
 * sends one request through RPCModule's testing endpoints and returns at once, before the server
 * replies. Most pass an empty success callback and only log failures, so the caller never learns
 * whether the request worked. A few instead refresh local state on success, by re-initialising
 * attendance data, dispatching card-list or shop messages, or running a caller-supplied callback.
 * Two nested message types are handled here: one replies with the card names drawn from a booster,
 * and one completes a purchase.
 */
using System.Collections.Generic;
using ClientMV.UI.Shop;
using EvtaRel;
using Melvezo;
using SELRINOR.Network;
using UnityEngine;
using System;
using ClientMV.Data;
using ClientMV.Protocol;

namespace ClientMV
{
    using static ClientMV.Data.DB;
    internal class TestingModule : Module
    {
        /// <summary>
        /// Injected server-side user data; Gold reads the money table from it, so it must be set
        /// before Gold is read.
        /// </summary>
        [Injection] private ServerDataModule serverData;

        /// <summary>
        /// Looks up the RPC module again on every access rather than caching it, so each call below
        /// resolves it at that moment.
        /// </summary>
        private RPCModule RPC
        {
            get { return GameSystem.FindModule<RPCModule>(); }
        }

        public int Gold
        {
            // Adds the free and paid parts of the gold balance, for example free 100 and cash 20
            // give 120; a missing gold entry reads as 0 rather than throwing.
            get
            {
                var gold = serverData.User.Money.ReadByKey(MoneyType.Gold);
                return gold == null ? 0 : gold.free + gold.cash;
            }
        }

        public void SetStoryProgress(string stageType, int? stageId)
        {
            // stageType is parsed into StageType and stageId goes over the wire as a string, so a
            // name that StageType does not define is handled by FromRawValue, not here.
            RPC.Testing.SetStoryProgressAsync(stageType.FromRawValue<StageType>(), stageId.ToString(),
                result => { },
                result => { Trace.Error("SetStoryProgressAsync is Failed:" + result.msg); }
            );
        }

        public void ResetEventMode()
        {
            // Sends one reset request per known event stage id; the requests run independently, so
            // each failure is logged on its own and an empty list sends nothing.
            var stageIdList = EventModeDataRepository.GetAllStageIdList();
            foreach (var stageId in stageIdList)
                RPC.Testing.ResetEventStageAsync(stageId.ToString(),
                    result => { },
                    result => { Trace.Error("ResetEventMode is Failed:" + result.msg); }
                );
        }

        public void ForceResetOperation()
        {
            RPC.Testing.ForceResetTrialAsync(result => { },
                result => { Trace.Error("ForceResetTrialAsync is Failed:" + result.msg); });
        }

        public void SetChallengeScore(int score)
        {
            RPC.Testing.SetChallengeScoreAsync(score,
                result => { },
                result => { Trace.Error("SetChallengeScoreAsync is Failed:" + result.msg); }
            );
        }

        public void SetChallengeDailyWinCount(int winCount)
        {
            RPC.Testing.SetChallengeDailyWinCountAsync(winCount,
                result => { },
                result => { Trace.Error("SetChallengeDailyWinCountAsync is Failed:" + result.msg); }
            );
        }

        public void SetRankingPVPTier(string tier, int tierScore)
        {
            RPC.Testing.SetRankingPVPTierAsync(tier, tierScore,
                result => { },
                result => { Trace.Error("SetRankingPVPTierAsync is Failed:" + result.msg); }
            );
        }

        public void IncreaseRankingArenaWin()
        {
            RPC.Testing.IncreaseRankingArenaWinAsync(
                result => { },
                result => { Trace.Error("IncreaseRankingArenaWinAsync is Failed"); });
        }

        public void ResetRecentArenaMatch()
        {
            RPC.Testing.ResetRecentMatchAsync(
                result => { },
                result => { Trace.Error("ResetRecentMatchAsync is Failed"); }
            );
        }

        public void SetBlitzRankingPVPTier(string tier, int tierScore)
        {
            RPC.Testing.SetBlitzPVPTierAsync(tier, tierScore,
                result => { },
                result => { Trace.Error("SetRankingPVPTierAsync is Failed:" + result.msg); }
            );
        }

        public void ForceResetInfinity()
        {
            RPC.Testing.ForceResetInfinityAsync(result => { },
                result => { Trace.Error("ForceResetInfinityAsync is Failed:" + result.msg); });
        }

        public void SetGuildLevel(int level)
        {
            // Sets the guild level with the experience within that level forced to 0.
            RPC.Testing.EnforceSetGuildLevelAndExpAsync(level, 0,
                result => { },
                result => { Trace.Error("EnforceSetGuildLevelAndExpAsync is Failed:" + result.msg); });
        }

        public void AddGuildExp(int exp)
        {
            RPC.Testing.AddGuildExpAsync(exp,
                result => { },
                result => { Trace.Error("AddGuildExp is Failed:" + result.msg); });
        }

        public void JoinDummyUserToGuild(int count)
        {
            // count is the number of dummy users the server should add to the current guild.
            RPC.Testing.ForceDummyUserJoinGuildAsync(count,
                result => { },
                result => { Trace.Error("ForceDummyUserJoinGuildAsync is Failed:" + result.msg); }
            );
        }


        public void RemoveGuildCardRequest()
        {
            RPC.Testing.ForceRemoveCardRequestAsync(
                result => { },
                result => { Trace.Error("ForceRemoveCardRequestAsync is Failed:" + result.msg); }
            );
        }

        public void SetDailyCardDonationCount(int count)
        {
            RPC.Testing.SetDailyCardDonationCountAsync(count,
                result => { },
                result => { Trace.Error("SetDailyCardDonationCountAsync is Failed:" + result.msg); });
        }

        public void ResetAttendance(bool all)
        {
            // all is passed straight to the server, which decides whether every attendance record
            // or only the current one is reset.
            RPC.Testing.ResetAttendanceAsync(all,
                result =>
                {
                    // On success the attendance module reloads its data, so screens that read it
                    // show the reset state instead of stale values.
                    AttendanceCheckModule attendanceModule = Melvezo.GameSystem.FindModule<AttendanceCheckModule>();
                    attendanceModule.InitAttendanceData();
                },
                result => { Trace.Error("ResetAttendance is Failed:" + result.msg); }
            );
        }

        public void AddAttendance(int count)
        {
            // After days are added the attendance module is re-initialised in the same way as
            // after a reset.
            RPC.Testing.AddAttendanceAsync(count,
                result =>
                {
                    AttendanceCheckModule attendanceModule = Melvezo.GameSystem.FindModule<AttendanceCheckModule>();
                    attendanceModule.InitAttendanceData();
                },
                result => { Trace.Error("AddAttendance is Failed:" + result.msg); }
            );
        }

        public void AddDailyMissionObjectiveCount(string missionName, int count, Action callback)
        {
            // The optional callback runs only after the server confirms the increase, so callers
            // can refresh mission UI then; a null callback is skipped.
            RPC.Testing.AddDailyMissionObjectiveCountAsync(missionName, count,
                result =>
                {
                    if (callback != null)
                    {
                        callback();
                    }
                },
                result => { Trace.Error("AddDailyMissionObjectiveCountAsync is Failed: ", result.msg); });
        }

        public void AddQuestObjectiveCount(string groupName, string questName, ObjectiveType objectiveType,
            string objectiveTarget, int count, Action callback)
        {
            // The quest objective is named by group, quest, objective type and target, and all of
            // them are sent unchanged; callback behaves as in the daily mission method.
            RPC.Testing.AddQuestObjectiveCountAsync(groupName, questName, objectiveType, objectiveTarget, count,
                result =>
                {
                    if (callback != null)
                    {
                        callback();
                    }
                },
                result => { Trace.Error("AddQuestObjectiveCountAsync is Failed: ", result.msg); });
        }

        public void ResetEventQuest()
        {
            RPC.Testing.ResetEventQuestAsync(
                result => { },
                err => { Trace.Error("ResetEventQuestAsync is Failed"); });
        }

        public void ResetDailyMission()
        {
            RPC.Testing.ResetDailyMissionAsync(
                result => { },
                result => { Trace.Error("ResetDailyMissionAsync is Failed:" + result.msg); });
        }

        public void ReceiveDailyReward()
        {
            RPC.Testing.ForceReceiveDailyRewardAsync(
                result => { },
                result => { Trace.Error("ForceReceiveDailyRewardAsync is Failed:" + result.msg); });
        }

        public void AddMoney(string moneyType, int amount)
        {
            // A null money type returns without sending a request; any other string, valid or not,
            // goes to the server.
            if (moneyType == null)
                return;
            RPC.Testing.AddMoneyAsync(moneyType, amount,
                result => { },
                result => { Trace.Error("AddMoneyAsync is Failed:" + result.msg); }
            );
        }

        public void ConsumeMoney(string moneyType, int amount)
        {
            RPC.Testing.ConsumeMoneyAsync(moneyType, amount,
                result => { },
                result => { Trace.Error("ConsumeMoneyAsync is Failed:" + result.msg); }
            );
        }

        public void AddBoosterTicket(string displayName, string ticketName)
        {
            // Once the ticket has been granted, a UseTicketCall carrying both names is dispatched,
            // so the ticket is used in a second step through the booster module rather than by
            // this request.
            RPC.Testing.AddBoosterTicketAsync(ticketName, result =>
            {
                BoosterModule.UseTicketCall useTicketMsg = new BoosterModule.UseTicketCall();
                useTicketMsg.DisplayName = displayName;
                useTicketMsg.TicketName = ticketName;
                useTicketMsg.Dispatch();
            }, result => { Trace.Error("AddBoosterTicketAsync is failed:" + result.msg); });
        }

        /// <summary>
        /// Request whose reply carries CardNames, filled from the server result when the ticket is
        /// added and used in one call.
        /// </summary>
        public class AddAndUseBoosterRequest : SuccessRequestBase
        {
            public string TicketName;

            [Reply] public string[] CardNames;
        }

        [RequestHandler]
        void Handler(AddAndUseBoosterRequest request)
        {
            // Each parcel entry is read as a pair whose first element is the item type and whose
            // second is its name; only entries of type "card" are kept.
            RPC.Testing.AddAndUseBoosterTicketAsync(request.TicketName, result =>
            {
                var cardNames = new List<string>();
                foreach (var sp in result.parcel.Data)
                {
                    var type = sp[0];
                    if (type == "card")
                        cardNames.Add(sp[1]);
                    else if (type == "leader")
                    {
                    }
                }

                // CardNames is filled before ReplyResult(true) is called, so the reply carries the
                // card list; on failure the reply is false and CardNames is left unset.
                request.CardNames = cardNames.ToArray();
                request.ReplyResult(true);
            }, result => { request.ReplyResult(false); });
        }

        public void SetUserLevel(int level)
        {
            // Sets the player level with the experience within that level forced to 0.
            RPC.Testing.EnforceSetLevelAndExpAsync(level, 0,
                result => { },
                result => { Trace.Error("EnforceSetLevelAndExpAsync is Failed:" + result.msg); }
            );
        }

        public void AddUserExp(int amount)
        {
            // On success a level-up popup message is dispatched, whether or not this amount
            // actually raised the level.
            RPC.Testing.AddExpAsync(amount,
                result => { new LevelUpPopupMessage().Dispatch(); },
                result => { Trace.Error("AddExpAsync is Failed:" + result.msg); }
            );
        }

        public void AddUserExpJustBeforeLevelUp()
        {
            // Nothing is sent when the level module is missing or the level table has no row for
            // the current level.
            UserLevelDataModule userLevelDataM = GameSystem.FindModule<UserLevelDataModule>();
            if (userLevelDataM == null)
                return;
            var level = userLevelDataM.Level;
            var exp = userLevelDataM.Exp;
            var levelTableData = LevelTableData.GetLevelTableData();
            if (!levelTableData.levelTable.ContainsKey(level))
            {
                return;
            }

            var levelData = levelTableData.levelTable[level];
            var requiredExp = levelData.requiredExp;
            // Leaves the player one point short of the next level: with requiredExp 500 and exp
            // 320 the gap is 179, giving 499 exp; a gap of 0 or less sends nothing.
            var gap = requiredExp - exp - 1;
            if (gap <= 0) return;
            AddUserExp(gap);
        }

        public void AddSortedCards(List<string> cardNames, int count = 1, Action callback = null)
        {
            List<CardName> cardList = new List<CardName>();
            // Every name is converted to CardName first, and the whole list then goes in one
            // request that grants count copies of each card.
            foreach (var item in cardNames)
            {
                cardList.Add(item.FromRawValue<CardName>());
            }

            RPC.TestingCard.AddManyAsync(cardList, count,
                result =>
                {
                    // The caller's callback runs before the card list update is dispatched.
                    if (callback != null)
                    {
                        callback();
                    }

                    new CardModule.UpdateCardList().Dispatch();
                },
                result => { Trace.Error("AddManyAsync is Failed:" + result.msg); }
            );
        }

        public void AddLeader(string leader)
        {
            // On success the card list is refreshed, so the new leader shows in views that listen
            // for UpdateCardList.
            RPC.Testing.AddLeaderAsync(leader,
                result => { new CardModule.UpdateCardList().Dispatch(); },
                result => { Trace.Error("AddLeaderAsync is Failed:" + result.msg); }
            );
        }

        public void AddCompletedLeader()
        {
            // Grants every leader in one request and then refreshes the card list once.
            RPC.Testing.AddAllLeaderAsync(
                result => { new CardModule.UpdateCardList().Dispatch(); },
                result => { Trace.Error("AddAllLeaderAsync is Failed:" + result.msg); }
            );
        }

        public void AddAllTitle()
        {
            RPC.Testing.AddAllTitleAsync(result => { },
                result => { Trace.Error("AddAllTitleAsync is Failed:" + result.msg); });
        }


        public void ClearCardGrind()
        {
            RPC.Testing.ClearCardGrindAsync(
                result => { },
                result => { Trace.Error("ClearCardGrindAsync is Failed: ", result.msg); });
        }

        public void SetCardLevel(string cardName, int level)
        {
            // cardName is parsed into CardName before it is sent, as in AddSortedCards.
            RPC.TestingCard.SetLevelAsync(cardName.FromRawValue<CardName>(), level,
                result => { },
                result => { Trace.Error("ClearCardGrindAsync is Failed: ", result.msg); });
        }

        public void ClearShopPurchaseRecord(string itemName)
        {
            // A successful clear is followed by a forced shop refresh, so two requests run one
            // after the other and the shop UI is rebuilt only after both succeed.
            RPC.Testing.ClearShopPurchaseRecordAsync(itemName,
                result => { ForceRefreshShop(); },
                result => { Trace.Error("ClearShopPurchaseRecordAsync is failed: " + result.msg + " " + itemName); }
            );
        }

        public void ForceRefreshShop()
        {
            RPC.Testing.ForceRefreshShopAsync(
                result =>
                {
                    // ClearShopGroup메시지로 상점의 카테고리를 Clear 하고 InitShopScene메시지로 상점의 카테고리 생성.
                    new ShopUI.ClearShopGroup().Dispatch();
                    new ShopSceneModule.InitShopScene().Dispatch();
                },
                result => { Trace.Error("ForceRefreshShopAsync is failed: " + result.msg); });
        }

        public void ResetDropRewardTable(string duelType, Action onComplete = null)
        {
            // onComplete is optional and runs only after the server confirms the reset.
            RPC.Testing.ResetDuelDropRewardAsync(duelType,
                result =>
                {
                    if (onComplete != null)
                    onComplete();
                },
                result => { Trace.Error("ResetDuelDropRewardAsync is failed: " + result.msg); });
        }

        /// <summary>
        /// Message that asks the server to deliver a purchase without a real store transaction;
        /// productId is the short id, without the store prefix.
        /// </summary>
        public class InAppPurchase : MessageBase
        {
            public string productId;
        }

        [Handler]
        void Handler(InAppPurchase msg)
        {
            // After the server has delivered the purchase, a completion message is built whose
            // ProductId is a fixed prefix followed by the short id, so listeners see the full
            // store-style id they expect.
            RPC.Testing.DeliverInAppPurchaseDataAsync(msg.productId, result =>
            {
                var comp = new ShopMessage.CompleteBuyShopItem();
                comp.ProductId = "com.cyletix.melvezo.marvelbattlelines_" + msg.productId;
                comp.Dispatch();
            }, result => { Trace.Error("DeliverInAppPurchaseDataAsync is failed:" + result.msg); });
        }
    }
}
