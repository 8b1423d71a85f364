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
