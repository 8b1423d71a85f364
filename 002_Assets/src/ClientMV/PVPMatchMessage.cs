/*
 * Parses matchmaking notifications, JSON arrays tagged by their first element, into message types
 * that the queue modules handle. "start" carries room info at index 1 and the serialized duel at
 * index 2. "found", "cancel" and "opponent_canceled" carry no data and are told apart only by
 * their type. Unknown tags throw.
 */
using System;
using ClientMV.Protocol;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace ClientMV
{
    class PVPMatchMessage : Melvezo.MessageBase
    {
        public static PVPMatchMessage Parse(string msg)
        {
            var jArray = JArray.Parse(msg);
            var type = jArray[0].Value<string>();
            switch (type)
            {
                case "start":
                    // The duel payload is kept as the token's string form and is not deserialized
                    // here.
                    return new PVPMatchStartMessage(jArray[1].ToObject<PVPRoomInfo>(), jArray[2].ToString());
                case "found":
                    return new PVPMatchFoundMessage();
                case "cancel":
                    return new PVPMatchCancelMessage();
                case "opponent_canceled":
                    return new PVPMatchOpponentCancelMessage();
                default:
                    throw new Exception($"알 수 없는 메시지 타입: {type}");
            }
        }
    }

    class PVPMatchStartMessage : PVPMatchMessage
    {
        public PVPRoomInfo RoomInfo { get; internal set; }
        public string SerializedDuel { get; internal set; }

        public PVPMatchStartMessage(PVPRoomInfo roomInfo, string serializedDuel)
        {
            RoomInfo = roomInfo;
            SerializedDuel = serializedDuel;
        }
    }

    class PVPMatchFoundMessage : PVPMatchMessage
    {
    }

    class PVPMatchCancelMessage : PVPMatchMessage
    {
    }

    class PVPMatchOpponentCancelMessage : PVPMatchMessage
    {
    }
}
