/*
 * PVP duel scene parameter that adds the ranking season key; the JSON constructor lets Newtonsoft
 * rebuild it together with the room info.
 */
using ClientMV.Protocol;
using Newtonsoft.Json;

namespace ClientMV.DuelScene
{
    public class RankingPVPDuelSceneParameter : PVPDuelSceneParameter
    {
        public string PVPSeasonKey;

        [JsonConstructor]
        public RankingPVPDuelSceneParameter(string myName, string opponentName, PVPRoomInfo roomInfo, string pvpSeasonKey) : base(myName, opponentName, roomInfo)
        {
            PVPSeasonKey = pvpSeasonKey;
        }
    }
}
