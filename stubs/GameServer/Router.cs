// Stands in for the game server: the game's requests, in the JSON that 002's ClientMV.Connect.SilvervineConnection
// sends inside a game-logic message ({"id","category","method","arg"}), answered from the UserState it keeps
// ({"id","ret"} or {"id","error":{"msg"}}); the user document's resync ({"resync":{"docId","tables"}}) is pushed after
// login and each change goes back in the answer's userPatch; PushInbox pushes inbox messages ({"inbox":{"type","msg"}}).
// DocumentPatch/DocumentTableResync: 004's binary, base64.
using System;
using System.Collections.Generic;
using System.IO;
using System.Text;
using DrasaBex;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace GameServer
{
    public class Router
    {
        public readonly UserState User;
        private readonly Server server;
        private readonly List<long> sessions = new List<long>(); // logged in (added on the server's thread)

        public Router(Server server, UserState user)
        {
            this.server = server;
            User = user;
            server.Handler = Handle;
            server.LoggedIn = OnLoggedIn;
            if (user.World != null)
            {
                user.World.Routers.Add(this); // to get its guild's chat notifications
            }
        }

        // Pushes an inbox message to every session that logged in: type as 002's InboxType number, msg its JSON text.
        public void PushInbox(int type, string msg)
        {
            byte[] payload = ToBytes(new JObject { ["inbox"] = new JObject { ["type"] = type, ["msg"] = msg } });
            foreach (long sessionId in sessions.ToArray())
            {
                server.Push(sessionId, payload);
            }
        }

        private void OnLoggedIn(long sessionId)
        {
            sessions.Add(sessionId);
            var tables = new JArray();
            foreach (DocumentTableResync table in User.Document.Resync())
            {
                tables.Add(ToBase64(table));
            }
            var resync = new JObject { ["docId"] = User.Document.DocId, ["tables"] = tables };
            server.Push(sessionId, ToBytes(new JObject { ["resync"] = resync }));
        }

        private byte[] Handle(byte[] payload)
        {
            JObject request = JObject.Parse(Encoding.UTF8.GetString(payload));
            var reply = new JObject { ["id"] = request["id"] };
            int pendingBefore = User.Document.PendingCount; // changes other users' calls made to this user's document
            try
            {
                reply["ret"] = Call(request.Value<string>("category") + "." + request.Value<string>("method"), (JObject)request["arg"]);
            }
            catch (GameLogicException e)
            {
                User.Document.DropPatchSince(pendingBefore); // a refused request changes nothing
                reply["error"] = new JObject { ["msg"] = e.Message };
            }
            return ToBytes(reply);
        }

        private JObject Call(string method, JObject arg)
        {
            var ret = new JObject();
            switch (method)
            {
                case "Card.LevelUp":
                    ret["rewardExp"] = User.LevelUpCard(arg.Value<string>("cardName"));
                    break;
                case "Card.AddSeen":
                    User.AddSeenCards(arg["cardNames"].ToObject<List<string>>());
                    break;
                case "Mail.DeliverParcel":
                    User.DeliverMail(arg.Value<long>("rowId"));
                    break;
                case "Mail.DeliverParcelMany":
                    foreach (long rowId in arg["rowIds"].ToObject<List<long>>())
                    {
                        User.DeliverMail(rowId);
                    }
                    break;
                case "Mail.Remove":
                    User.RemoveRows(UserState.MailTypeId, arg["rowIds"].ToObject<List<long>>());
                    break;
                case "Receipt.Remove":
                    User.RemoveRows(UserState.ReceiptTypeId, arg["rowIds"].ToObject<List<long>>());
                    break;
                case "Mail.Sync":
                case "Receipt.Sync":
                    break; // mails and receipts are kept in the user document itself: nothing more to bring in
                case "CardBox.Reset":
                    User.ResetCardBox(arg.Value<string>("cardBoxKey"));
                    break;
                case "CardBox.WriteAutoResetRarity":
                    User.WriteAutoResetRarity(arg.Value<string>("cardBoxKey"), arg.Value<string>("autoResetRarity"));
                    break;
                case "Deck.AddDeck":
                    User.AddDeck(arg.Value<string>("deckName"), arg.Value<string>("leaderCard"), arg["cards"].ToObject<List<string>>());
                    break;
                case "Deck.ModifyDeck":
                    User.ModifyDeck(arg.Value<int>("deckIndex"), arg.Value<string>("leaderCard"), arg["cards"].ToObject<List<string>>());
                    break;
                case "Deck.Rename":
                    User.RenameDeck(arg.Value<int>("deckIndex"), arg.Value<string>("newName"));
                    break;
                case "Deck.DeleteDeck":
                    User.DeleteDeck(arg.Value<int>("deckIndex"));
                    break;
                case "Shop.Buy":
                    User.BuyShopItem(arg.Value<string>("shopItemName"));
                    break;
                case "Anonymous.IsAvailableVersion":
                    // the stand-in takes every client from version MinimumMajorVersion.0 on
                    ret["isAvailable"] = arg["version"].Value<int>("major") >= MinimumMajorVersion;
                    break;
                case "Friend.InviteFriend":
                    User.InviteFriend(arg.Value<string>("targetUserName"));
                    break;
                case "Friend.AcceptFriend":
                    User.AcceptFriend(arg.Value<string>("invitingUserName"));
                    break;
                case "Guild.RequestJoin":
                    User.RequestJoinGuild(arg.Value<string>("account"), arg.Value<string>("comment"));
                    break;
                case "Guild.AcceptJoin":
                    User.AcceptJoinGuild(arg.Value<string>("targetUserName"));
                    ret.Merge(User.SyncGuild(0)); // the guild with its members' and requesters' caches, which the guild screen lists
                    break;
                case "DailyMission.Complete":
                    User.CompleteDailyMissions(arg["missionNames"].ToObject<List<string>>());
                    break;
                case "Login.ReceiveAttendanceReward":
                    ret["parcel"] = UserState.ParcelJson(User.ReceiveAttendanceReward(arg.Value<string>("type"), arg.Value<string>("sheet"), arg.Value<int>("index")));
                    break;
                case "Card.GrindReworked":
                    User.GrindReworkedCard(arg.Value<string>("cardName"));
                    break;
                case "Stage.Start":
                    User.StartStage(arg.Value<string>("stageType"), arg.Value<string>("stageId"));
                    break;
                case "Infinity.Start":
                    ret.Merge(User.PlayInfinity(arg.Value<string>("stageId"), arg.Value<int>("deckIndex")));
                    break;
                case "EventStage.Start":
                    User.StartEventStage(arg.Value<string>("stageId"), arg.Value<bool>("useEntranceTicket"));
                    break;
                case "GuildChat.SendChatMessage":
                    ret["items"] = User.SendChatMessage(arg.Value<long>("lastIndex"), arg.Value<string>("message"));
                    break;
                case "GuildChat.ReadRecentChatItems":
                    ret["items"] = User.ReadChatItems(arg.Value<long?>("afterIndex"), null);
                    break;
                case "GuildChat.ReadChatItems":
                    ret["items"] = User.ReadChatItems(null, arg.Value<long>("beforeIndex"));
                    break;
                case "GuildChat.ReadChatItem":
                    ret["item"] = User.ReadChatItem(arg.Value<long>("chatIndex"));
                    break;
                case "GuildChat.RequestCard":
                    ret["items"] = User.RequestCard(arg.Value<long>("lastIndex"), arg.Value<string>("cardName"));
                    break;
                case "GuildChat.DonateCard":
                    ret["items"] = User.DonateCard(arg.Value<long>("lastIndex"), arg.Value<long>("chatIndex"), arg.Value<long>("targetUserId"));
                    break;
                case "GuildChat.SyncCard":
                    User.SyncCard();
                    break;
                case "Quest.CompleteQuest":
                    User.CompleteQuest(arg.Value<string>("questName"));
                    break;
                case "Quest.CompleteQuestEvent":
                    User.CompleteQuestEvent(arg.Value<string>("linkTarget"));
                    break;
                case "Collection.ReceiveCardReward":
                case "Collection.ReceiveStarReward": // the chapter's stars are the star collection's progress the stand-in keeps
                    User.ReceiveCollectionReward(arg.Value<string>("rewardKey"));
                    break;
                case "RankingArena.ReadSeasonInfo":
                    ret.Merge(User.ReadRankingSeasonInfo());
                    break;
                case "RankingArena.ReadRanking":
                    ret.Merge(User.ReadRanking());
                    break;
                case "RankingArena.ReadTopRanking":
                    ret.Merge(User.ReadTopRanking(arg.Value<int>("from")));
                    break;
                case "RankingArena.ReadSeasonRecord":
                    ret.Merge(User.ReadSeasonRecord());
                    break;
                case "RankingArena.ReadRewardInfo":
                    ret.Merge(User.ReadRankingRewardInfo());
                    break;
                case "RankingArena.ReceiveReward":
                    User.ReceiveRankingReward();
                    break;
                case "RankingArena.Wait":
                case "RankingPVP.Wait":
                    User.WaitRankingMatch(arg.Value<int>("deckIndex"), method == "RankingArena.Wait");
                    break;
                case "RankingArena.Cancel":
                case "RankingPVP.Cancel":
                    User.CancelRankingMatch();
                    break;
                case "RankingArena.Confirm":
                case "RankingPVP.Confirm":
                    User.ConfirmRankingMatch();
                    break;
                case "RankingArena.FinishDuel":
                    ret["serverResult"] = User.FinishArenaDuel("rankingPVP", User.CompetitionTiers, arg["finishRecord"] as JObject);
                    break;
                case "RankingArena.IsInQueue":
                case "RankingPVP.IsInQueue":
                    ret["inQueue"] = User.IsInRankingQueue;
                    break;
                case "RankingPVP.StartAI":
                    ret.Merge(User.StartRankingAI(arg.Value<int>("deckIndex")));
                    break;
                case "Elimination.ReadSeasonInfo":
                    ret["lastSeason"] = User.EliminationSeason();
                    ret["schedule"] = null; // the stand-in's seasons have no schedule rows
                    break;
                case "Elimination.ReadSeasonRecord":
                    ret["record"] = UserState.EliminationRecordJson(User.EliminationRecord());
                    break;
                case "Elimination.ReadRanking":
                    ret.Merge(User.EliminationRanking(arg.Value<string>("seasonKey")));
                    break;
                case "Elimination.ReadRewardInfo":
                    ret.Merge(User.EliminationRewardInfo());
                    break;
                case "Elimination.ReceiveReward":
                    User.ReceiveEliminationReward();
                    break;
                case "Elimination.WriteDeck":
                    User.WriteEliminationDeck(arg.Value<string>("deckName"), arg.Value<string>("leaderCard"), arg["cards"].ToObject<List<string>>());
                    break;
                case "Elimination.Start":
                    ret["opponent"] = User.StartElimination();
                    break;
                case "Elimination.Finish":
                    User.FinishElimination(arg.Value<int>("result"));
                    break;
                case "Anonymous.NewUser":
                    User.NewUser(arg.Value<string>("accountId"), arg.Value<string>("name"), arg.Value<string>("profileImage"), arg.Value<string>("country"));
                    var newUserTables = new JArray();
                    foreach (DocumentTableResync table in User.Document.Resync())
                    {
                        newUserTables.Add(ToBase64(table));
                    }
                    ret["resyncList"] = newUserTables;
                    ret["userId"] = User.UserId;
                    ret["userName"] = arg.Value<string>("name");
                    break;
                case "Stage.Finish":
                    User.FinishStage(arg.Value<string>("stageType"), arg.Value<string>("stageId"), arg["finishRecord"].Value<bool>("IsWin"), arg["stars"].ToObject<List<bool>>());
                    break;
                case "Stage.Cancel":
                    User.CancelStage(arg.Value<string>("stageType"));
                    break;
                case "EventStage.Finish":
                    User.FinishEventStage(arg.Value<string>("stageId"), arg["finishRecord"].Value<bool>("IsWin"));
                    break;
                case "EventStage.Cancel":
                    User.CancelEventStage();
                    break;
                case "Testing.AddMoney":
                    User.AddMoney(arg.Value<string>("moneyType"), arg.Value<int>("amount"));
                    break;
                case "Testing.ConsumeMoney":
                    User.ConsumeMoney(arg.Value<string>("moneyType"), arg.Value<int>("amount"));
                    break;
                case "TestingCard.AddMany":
                    User.AddCards(arg["cardNames"].ToObject<List<string>>(), arg.Value<int>("count"));
                    break;
                case "Testing.SetStoryProgress":
                    User.SetStoryProgress(arg.Value<string>("stageType"), arg.Value<string>("stageId"));
                    break;
                case "Testing.AddExp":
                    User.AddExp(arg.Value<int>("amount"));
                    break;
                case "Testing.EnforceSetLevelAndExp":
                    User.SetLevelAndExp(arg.Value<int>("level"), arg.Value<int>("exp"));
                    break;
                case "Guild.Create":
                    ret.Merge(User.CreateGuild(arg.Value<string>("name"), arg.Value<string>("emblemName"), arg.Value<string>("location"), arg.Value<bool>("isPublic"), arg.Value<int>("minLimitLevel"), arg.Value<int>("maxLimitLevel")));
                    break;
                case "Guild.Search":
                    ret.Merge(User.SearchGuilds(arg.Value<string>("keyword")));
                    break;
                case "Guild.SearchRecommended":
                    ret.Merge(User.SearchRecommendedGuilds());
                    break;
                case "Guild.Sync":
                    ret.Merge(User.SyncGuild(arg.Value<long>("memberVersion")));
                    break;
                case "Guild.SyncAccount":
                    break; // the account's guild is kept in the user document itself: its patch is the answer
                case "Guild.GetMemberStatusList":
                    ret.Merge(User.GuildMemberStatusList());
                    break;
                case "Guild.CancelRequestJoin":
                    User.CancelGuildJoinRequest();
                    break;
                case "Guild.RejectJoin":
                    ret.Merge(User.RejectGuildJoin(arg.Value<string>("targetUserName")));
                    break;
                case "Guild.Kick":
                    ret.Merge(User.KickGuildMember(arg.Value<string>("targetUserName")));
                    break;
                case "Guild.SetRank":
                    ret.Merge(User.SetGuildRank(arg.Value<string>("targetUserName"), arg.Value<string>("newRank")));
                    break;
                case "Guild.SetNewLeader":
                    ret.Merge(User.SetNewGuildLeader(arg.Value<string>("newLeaderName")));
                    break;
                case "Guild.Quit":
                    User.QuitGuild();
                    break;
                case "Guild.Disband":
                    User.DisbandGuild();
                    break;
                case "Guild.SetOption":
                    ret.Merge(User.SetGuildOption(arg.Value<string>("emblemName"), arg.Value<string>("location"), arg.Value<bool>("isPublic"), arg.Value<int>("minLimitLevel"), arg.Value<int>("maxLimitLevel"), arg.Value<string>("notice")));
                    break;
                case "Shop.Enter":
                    break; // the stand-in keeps no record of shop visits
                case "Shop.ReadAll":
                    ret["specialOfferProductIds"] = JArray.FromObject(User.ReadAllShops());
                    break;
                case "Shop.Refresh":
                    User.RefreshShop(arg.Value<string>("shopName"));
                    break;
                case "Shop.CheckBuyable":
                    ret["isBuyable"] = User.CheckBuyable(arg.Value<string>("shopItemName"));
                    break;
                case "Shop.BuyCardByGold":
                    ret["shopItemName"] = User.BuyCardByGold(arg.Value<string>("cardName"), arg.Value<int>("amount"));
                    break;
                case "Shop.RestoreInAppPurchaseData": // nothing is paid through the billing stand-in: nothing to restore
                    ret["status"] = new JArray();
                    ret["resyncList"] = new JArray();
                    break;
                case "BlitzArena.WriteDeck":
                    User.WriteBlitzDeck(arg.Value<string>("deckName"), arg.Value<string>("leaderCard"), arg["cards"].ToObject<List<string>>());
                    break;
                case "BlitzArena.ReadSeasonInfo":
                    ret.Merge(User.ReadBlitzSeasonInfo());
                    break;
                case "BlitzPVP.StartAI":
                    ret.Merge(User.StartBlitzAI());
                    break;
                case "BlitzArena.ReadRanking":
                    ret.Merge(User.ReadRanking("blitzPVP"));
                    break;
                case "BlitzArena.ReadTopRanking":
                    ret.Merge(User.ReadTopRanking(arg.Value<int>("from"), "blitzPVP"));
                    break;
                case "BlitzArena.ReadSeasonRecord":
                    ret.Merge(User.ReadSeasonRecord("blitzPVP"));
                    break;
                case "BlitzArena.ReadRewardInfo":
                    ret.Merge(User.ReadRankingRewardInfo("blitzPVP"));
                    break;
                case "BlitzArena.ReceiveReward":
                    User.ReceiveRankingReward("blitzPVP");
                    break;
                case "Stage.StartAIPractice":
                    User.StartAIPractice(arg.Value<int>("deckIndex"));
                    break;
                case "Stage.FinishAIPractice":
                    User.FinishAIPractice(arg.Value<int>("result"));
                    break;
                case "LabArena.WriteDeck":
                    User.WriteLabDeck(arg.Value<string>("deckName"), arg.Value<string>("leaderCard"), arg["cards"].ToObject<List<string>>());
                    break;
                case "LabArena.Wait":
                    User.WaitLabMatch();
                    break;
                case "LabArena.Cancel":
                    User.CancelRankingMatch();
                    break;
                case "LabArena.Confirm":
                    User.ConfirmRankingMatch();
                    break;
                case "LabArena.FinishDuel":
                    ret["serverResult"] = User.FinishArenaDuel("labArena", User.LabTiers, arg["finishRecord"] as JObject);
                    break;
                case "LabArena.IsInQueue":
                    ret["inQueue"] = User.IsInRankingQueue;
                    break;
                case "LabArena.ReadSeasonInfo":
                    ret.Merge(User.ReadLabSeasonInfo());
                    break;
                case "LabArena.ReadRewardInfo":
                    ret.Merge(User.ReadLabRewardInfo());
                    break;
                case "LabArena.ReceiveReward":
                    User.ReceiveLabReward();
                    break;
                case "Account.SetTitle":
                    User.SetTitle(arg.Value<string>("titleName"));
                    break;
                case "Login.SetProfileImage":
                    User.SetProfileImage(arg.Value<string>("profileImage"));
                    break;
                case "Login.ReadEventNews":
                    ret["news"] = User.EventNews.DeepClone();
                    break;
                case "Account.ReceiveTenCouponItem":
                    User.ReceiveCoupon(arg.Value<string>("toyToken"), arg.Value<string>("coupon"));
                    break;
                case "Account.ReceiveExtraExpReward":
                    ret["parcel"] = UserState.ParcelJson(User.ReceiveExtraExpReward());
                    break;
                case "Stage.UseInstantTicket":
                    User.UseInstantTicket(arg.Value<string>("stageType"), arg.Value<string>("stageId"), arg.Value<int>("count"));
                    break;
                case "Card.GrindMaxLevel":
                    User.GrindMaxLevelCard(arg.Value<string>("cardName"), arg.Value<int>("count"));
                    break;
                case "Stage.ResetTrial":
                    User.ResetTrial(UserState.TrialTypeId, "operation");
                    break;
                case "Stage.ResetBlitzTrial":
                    User.ResetTrial(UserState.BlitzTrialTypeId, "blitzTrial");
                    break;
                case "Stage.ResetInfinity":
                    User.ResetInfinity(arg.Value<bool>("useTicket"));
                    break;
                case "RankingPVP.FinishDuel":
                case "BlitzPVP.FinishDuel":
                    ret["serverResult"] = User.FinishRankedDuel(method == "RankingPVP.FinishDuel" ? "rankingPVP" : "blitzPVP", arg["finishRecord"] as JObject);
                    break;
                case "PVPRoom.GetPVPRoomBasicInfo":
                case "PVPRoom.ResumeDuel":
                    ret.Merge(User.PVPRoom(method == "PVPRoom.ResumeDuel"));
                    break;
                case "PVPRoom.AddDuelAction":
                    ret["sn"] = User.PVPDuelRoom().AddAction(this, arg.Value<string>("actionName"), arg.Value<string>("action"));
                    ret["opponentId"] = User.PVPDuelRoom().Members.Find(u => u != User)?.UserId ?? 0;
                    break;
                case "PVPRoom.GetDuelExecution":
                    ret.Merge(User.PVPDuelRoom().Execution(arg.Value<int>("sn")));
                    break;
                case "PVPRoom.Concede":
                    User.ConcedePVPRoom(this);
                    break;
                case "FriendPVP.InviteDuel":
                    User.InviteDuel(arg.Value<long>("targetUserId"), arg.Value<int>("deckIndex"));
                    break;
                case "FriendPVP.AcceptDuel":
                    User.AcceptDuel(arg.Value<long>("inviterUserId"), arg.Value<int>("deckIndex"));
                    break;
                case "FriendPVP.RejectDuel":
                    User.RejectDuel(arg.Value<long>("inviterUserId"));
                    break;
                case "FriendPVP.CancelInvitation":
                    User.CancelDuelInvitation();
                    break;
                case "InstantPVP.Wait":
                    User.WaitInstantPVP(arg.Value<int>("deckIndex"));
                    break;
                case "InstantPVP.Confirm":
                    User.ConfirmInstantPVP();
                    break;
                case "InstantPVP.Cancel":
                    User.CancelInstantPVP();
                    break;
                case "Account.SetTutorialProgress":
                    User.SetTutorialProgress(arg.Value<string>("newProgress"));
                    break;
                case "Stage.ReadInfinityRanking":
                    ret.Merge(User.ReadInfinityRanking());
                    break;
                // the friend screen's cancel, refuse and delete
                case "Friend.CancelInviteFriend":
                    User.DropFriendRequest(arg.Value<string>("targetUserName"), "inviting");
                    break;
                case "Friend.RejectFriend":
                    User.DropFriendRequest(arg.Value<string>("invitingUserName"), "invited");
                    break;
                case "Friend.DeleteFriend":
                    User.DeleteFriend(arg.Value<string>("targetUserName"));
                    break;
                // the test menu's leader, card level and title buttons
                case "Testing.AddLeader":
                    User.AddLeader(arg.Value<string>("leaderName"));
                    break;
                case "TestingCard.SetLevel":
                    User.SetCardLevel(arg.Value<string>("cardName"), arg.Value<int>("level"));
                    break;
                case "Testing.AddAllTitle":
                    User.AddAllTitles();
                    break;
                // the end of a friend or instant duel: its room ends (PvpModule's Finish; the instant duel's result as the ranked one's)
                case "FriendPVP.FinishDuel":
                    User.FinishPVPRoom();
                    ret["resyncList"] = new JArray(); // no table resynced
                    break;
                case "InstantPVP.FinishDuel":
                    User.PVPRoom(true); // no room or an ended one refused before the result
                    ret["serverResult"] = User.FinishedDuelWin(arg["finishRecord"] as JObject) ? 0 : 1;
                    User.FinishPVPRoom();
                    break;
                // the friend screen's list: the user caches of the user's friends and of the users of its sent and received requests
                case "Friend.Sync":
                    ret["userCaches"] = User.FriendCaches();
                    break;
                case "Friend.GetOnlineFriendList":
                    ret["result"] = User.OnlineFriends();
                    break;
                // the lab arena's rank popup (ContentsDeckEditorModule, LabArenaRankPopup): the running lab season's ranking
                case "LabArena.ReadRanking":
                    ret.Merge(User.ReadLabRanking());
                    break;
                case "LabArena.ReadTopRanking":
                    ret.Merge(User.ReadLabTopRanking(arg.Value<int>("from")));
                    break;
                // the test menu's daily mission, arena and blitz arena buttons
                case "Testing.AddDailyMissionObjectiveCount":
                    User.AddDailyMissionProgress(arg.Value<string>("missionName"), arg.Value<int>("count"));
                    break;
                case "Testing.IncreaseRankingPVPWin":
                case "Testing.IncreaseRankingPVPLose":
                case "Testing.IncreaseBlitzPVPWin":
                case "Testing.IncreaseBlitzPVPLose":
                    User.ChangeSeasonRecord(method.Contains("Blitz") ? "blitzPVP" : "rankingPVP", method.EndsWith("Win") ? 1 : 0);
                    break;
                case "Testing.ClearRankingPVPRecord":
                case "Testing.ClearBlitzPVPRecord":
                    User.ChangeSeasonRecord(method.Contains("Blitz") ? "blitzPVP" : "rankingPVP", null);
                    break;
                case "Testing.SetRankingPVPTier":
                case "Testing.SetBlitzPVPTier":
                    User.ChangeSeasonRecord(method.Contains("Blitz") ? "blitzPVP" : "rankingPVP", null, arg.Value<string>("tier"), arg.Value<int>("tierScore"));
                    break;
                case "Testing.ResetDailyMission":
                    User.ResetDailyMissions();
                    break;
                case "Testing.ForceResetInfinity": // the horde menu's reset: the tower starts over, no ticket taken
                    User.ResetInfinity(false);
                    break;
                // the infinity tower's next wave (InfinityDuelModule.Finish after a won wave, its skip)
                case "Infinity.NextWave":
                case "Infinity.Skip":
                    JObject next = User.NextInfinityWave(arg.Value<int>("deckIndex"));
                    if (method == "Infinity.NextWave")
                    {
                        next.Remove("nextStageId");
                    }
                    ret.Merge(next);
                    break;
                // the infinity tower's run ends (InfinityDuelModule.GameOver: a lost wave, or the last one)
                case "Infinity.Finish":
                    User.FinishInfinity(arg.Value<string>("stageId"));
                    break;
                // the test menu's attendance, shop, stage, event quest, leader, arena and guild buttons
                case "Testing.ResetAttendance":
                    User.ResetAttendance(arg.Value<bool>("all"));
                    break;
                case "Testing.AddAttendance":
                    User.AddAttendance(arg.Value<int>("count"));
                    break;
                case "Testing.ForceRefreshShop":
                    User.ForceRefreshShop();
                    break;
                case "Testing.ClearShopPurchaseRecord":
                    User.ClearShopPurchaseRecord(arg.Value<string>("itemName"));
                    break;
                case "Testing.ForceResetTrial":
                    User.ForceResetTrial();
                    break;
                case "Testing.ResetEventStage":
                    User.ResetEventStage(arg.Value<string>("eventStageId"));
                    break;
                case "Testing.AddQuestObjectiveCount":
                    User.AddQuestObjectiveCount(arg.Value<string>("questName"), arg.Value<int>("count"));
                    break;
                case "Testing.ResetEventQuest":
                    User.ResetEventQuests();
                    break;
                case "Testing.AddAllLeader":
                    User.AddAllLeaders();
                    break;
                case "Testing.IncreaseRankingArenaWin":
                    User.ChangeSeasonRecord("rankingPVP", 1);
                    break;
                case "Testing.ResetRecentMatch":
                    User.ResetRecentMatch();
                    break;
                case "Testing.SetChallengeScore":
                    User.SetChallengeScore(arg.Value<int>("score"));
                    break;
                case "Testing.SetChallengeDailyWinCount":
                    User.SetChallengeDailyWinCount(arg.Value<int>("winCount"));
                    break;
                case "Testing.EnforceSetGuildLevelAndExp":
                    User.SetGuildLevelAndExp(arg.Value<int>("level"), arg.Value<int>("exp"));
                    break;
                case "Testing.AddGuildExp":
                    User.AddGuildExp(arg.Value<int>("amount"));
                    break;
                case "Testing.ForceDummyUserJoinGuild":
                    User.ForceDummyUsersJoinGuild(arg.Value<int>("count"));
                    break;
                case "Testing.ForceRemoveCardRequest":
                    User.ForceRemoveCardRequest();
                    break;
                case "Testing.SetDailyCardDonationCount":
                    User.SetDailyCardDonationCount(arg.Value<int>("count"));
                    break;
                default:
                    throw new GameLogicException("UNKNOWN_METHOD " + method);
            }
            ret["userPatch"] = ToBase64(User.Document.TakePatch());
            return ret;
        }

        private static string ToBase64(ISerializable value)
        {
            var stream = new MemoryStream();
            using (var w = new BinaryWriterForCpp(stream))
            {
                value.Serialize(w);
            }
            return Convert.ToBase64String(stream.ToArray());
        }

        private static byte[] ToBytes(JObject message)
        {
            return Encoding.UTF8.GetBytes(message.ToString(Formatting.None));
        }

        // a session of this router's server is logged in (the server not disposed)
        public bool IsLoggedIn
        {
            get { return Array.Exists(sessions.ToArray(), server.HasSession); }
        }

        // The oldest client (major version) the server takes at Anonymous.IsAvailableVersion: raised when an update is required.
        public int MinimumMajorVersion = 1;
    }
}
