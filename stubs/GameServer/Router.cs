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
            try
            {
                reply["ret"] = Call(request.Value<string>("category") + "." + request.Value<string>("method"), (JObject)request["arg"]);
            }
            catch (GameLogicException e)
            {
                User.Document.TakePatch(); // a refused request changes nothing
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
                    // the stand-in takes every client from version 1.0 on
                    ret["isAvailable"] = arg["version"].Value<int>("major") >= 1;
                    break;
                case "Friend.InviteFriend":
                    User.InviteFriend(arg.Value<string>("targetUserName"));
                    break;
                case "Friend.AcceptFriend":
                    User.AcceptFriend(arg.Value<string>("invitingUserName"));
                    break;
                case "Guild.RequestJoin":
                    User.RequestJoinGuild(arg.Value<string>("account"));
                    break;
                case "Guild.AcceptJoin":
                    ret["response"] = User.AcceptJoinGuild(arg.Value<string>("targetUserName"));
                    ret["userCaches"] = new JObject(); // the stand-in keeps no user caches
                    break;
                case "DailyMission.Complete":
                    User.CompleteDailyMissions(arg["missionNames"].ToObject<List<string>>());
                    break;
                case "Login.ReceiveAttendanceReward":
                    User.ReceiveAttendanceReward(arg.Value<string>("type"), arg.Value<string>("sheet"), arg.Value<int>("index"));
                    break;
                case "Card.GrindReworked":
                    User.GrindReworkedCard(arg.Value<string>("cardName"));
                    break;
                case "Stage.Start":
                    User.StartStage(arg.Value<string>("stageType"), arg.Value<string>("stageId"));
                    break;
                case "Infinity.Start":
                    JObject started = User.StartInfinity(arg.Value<string>("stageId"), arg.Value<int>("deckIndex"));
                    ret["roomInfo"] = started["roomInfo"];
                    ret["serializedDuel"] = started["serializedDuel"];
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
                    User.NewUser(arg.Value<string>("accountId"), arg.Value<string>("name"), arg.Value<string>("profileImage"));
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
                    ret["parcel"] = new JObject { ["Data"] = JArray.FromObject(User.ReceiveExtraExpReward()) }.ToString(Formatting.None);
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
    }
}
