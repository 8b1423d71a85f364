/*
 * Turns a friend-duel notification, a JSON array whose first element names its kind, into a typed
 * message object. Parse switches on that tag and builds one of three DuelMessage subclasses from
 * the elements that follow. Each subclass carries only the fields its kind needs.
 */
using System;
using ClientMV.Protocol;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace ClientMV
{
    class FriendPVPMessage : Melvezo.MessageBase
    {
        public static DuelMessage Parse(string msg)
        {
            JArray jArray = JArray.Parse(msg);
            string type = jArray[0].Value<string>();
            // "invited" passes the whole array to the constructor. "accepted" reads room info at
            // index 1 and the serialized duel at index 2. "rejected" reads a user id at index 1.
            // "canceled" returns null, so callers must handle a null result. Any other tag throws.
            if (type == "invited")
                return new FriendPVPInvitedMessage(jArray);
            else if (type == "accepted")
                return new FriendPVPAcceptedMessage(jArray[1].ToObject<PVPRoomInfo>(), jArray[2].ToObject<string>());
            else if (type == "rejected")
                return new FriendPVPRejectedMessage(jArray[1].Value<long>());
            else if (type == "canceled")
                return null;
            else
                throw new Exception($"알 수 없는 메시지 타입 : {type}");
        }
    }

    class FriendPVPInvitedMessage : DuelMessage
    {
        public long Id { get; internal set; }
        public string Name { get; internal set; }
        public int PortraitId { get; internal set; }
        public int DuelRank { get; internal set; }

        /// <summary>
        /// Reads indexes 2 to 5 of the raw array; index 1 is not read here, and an array shorter
        /// than six elements makes the indexer throw.
        /// </summary>
        public FriendPVPInvitedMessage(JArray item)
        {
            Id = item[2].Value<long>();
            Name = item[3].Value<string>();
            PortraitId = item[4].Value<int>();
            DuelRank = item[5].Value<int>();
        }
    }

    class FriendPVPAcceptedMessage : DuelMessage
    {
        public PVPRoomInfo RoomInfo { get; internal set; }
        public string SerializedDuel { get; internal set; }

        public FriendPVPAcceptedMessage(PVPRoomInfo roomInfo, string serializedDuel)
        {
            RoomInfo = roomInfo;
            SerializedDuel = serializedDuel;
        }
    }

    class FriendPVPRejectedMessage : DuelMessage
    {
        public long UserId { get; internal set; }
        public string UserName { get; internal set; }
        public string Reason { get; internal set; }

        /// <summary>
        /// Only UserId is taken from the payload; UserName and Reason stay null.
        /// </summary>
        public FriendPVPRejectedMessage(long userId)
        {
            UserId = userId;
        }
    }
}
