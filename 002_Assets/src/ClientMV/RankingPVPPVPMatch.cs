/*
 * Turns a server matchmaking notification into the ranked match message that the queue module
 * handles. The notification is a JSON array whose first element is a command word.
 */
using Melvezo;
using SELRINOR.Network;
using Newtonsoft.Json.Linq;
using System;
using UnityEngine;

namespace ClientMV
{
	/// <summary>
	/// Parse never produces this type; it maps opponent_rejected to
	/// RankingPVPMatchOpponentRejectMessage instead.
	/// </summary>
	internal class PVPMatchOpponentRejectMessage : PVPMatchMessage { }

	internal class RankingPVPMatchMessage : MessageBase
	{
		/// <summary>
		/// Maps found, cancel, opponent_canceled, start and opponent_rejected to their message
		/// types, and throws on any other command. For start it also reads element 1 as the room
		/// info and element 2 as the serialized duel string.
		/// </summary>
		public static RankingPVPMatchMessage Parse(string msg)
		{
			JArray json = JArray.Parse(msg);
			string commandStr = json[0].Value<string>();
			if (commandStr == "found") return new RankingPVPMatchFoundMessage();
			if (commandStr == "cancel") return new RankingPVPMatchCancelMessage();
			if (commandStr == "opponent_canceled") return new RankingPVPMatchOpponentCancelMessage();
			if (commandStr == "start") return new RankingPVPMatchStartMessage(json[1].ToObject<Protocol.PVPRoomInfo>(), json[2].ToObject<string>());
			if (commandStr == "opponent_rejected") return new RankingPVPMatchOpponentRejectMessage();

			throw new Exception("알 수 없는 메시지 타입");
		}
	}

	internal class RankingPVPMatchStartMessage : RankingPVPMatchMessage
	{
		public RankingPVPMatchStartMessage(Protocol.PVPRoomInfo roomInfo, string serializedDuel)
		{
			this.RoomInfo = roomInfo;
			this.SerializedDuel = serializedDuel;
		}

		public Protocol.PVPRoomInfo RoomInfo { get; internal set; }

		public string SerializedDuel { get; internal set; }
	}

	internal class RankingPVPMatchFoundMessage : RankingPVPMatchMessage { }
	internal class RankingPVPMatchCancelMessage : RankingPVPMatchMessage { }
	internal class RankingPVPMatchOpponentCancelMessage : RankingPVPMatchMessage { }
	internal class RankingPVPMatchOpponentRejectMessage : RankingPVPMatchMessage { }
}
