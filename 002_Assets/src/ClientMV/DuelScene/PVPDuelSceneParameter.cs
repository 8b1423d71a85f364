/*
 * PVP duel settings that carry the room info through JSON; the stage id is always zero.
 */
using ClientMV.Protocol;
using Newtonsoft.Json;

namespace ClientMV.DuelScene
{
	public class PVPDuelSceneParameter : DuelSceneParameter
	{
		[JsonProperty]
		public PVPRoomInfo RoomInfo;

		[JsonConstructor]
		public PVPDuelSceneParameter(string myName, string opponentName, PVPRoomInfo roomInfo) : base(myName,
			opponentName, 0)
		{
			RoomInfo = roomInfo;
		}
	}
}
