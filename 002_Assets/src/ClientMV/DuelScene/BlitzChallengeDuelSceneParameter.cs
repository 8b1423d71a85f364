/*
 * Scene parameter for a blitz challenge duel that adds each player's tier and score to the base
 * names, with the stage id fixed at 0.
 */
using EvtaRel.Duel;
using Newtonsoft.Json;

namespace ClientMV.DuelScene
{
    public class BlitzChallengeDuelSceneParameter : DuelSceneParameter
    {
        public class TierInfo
        {
            public string Tier;
            public int Score;
        }

        [JsonProperty]
        public TierInfo MyTierInfo;
        [JsonProperty]
        public TierInfo OppTierInfo;

        /// <summary>
        /// When deserializing, Newtonsoft matches these parameter names to the JSON properties,
        /// ignoring case.
        /// </summary>
        [JsonConstructor]
        public BlitzChallengeDuelSceneParameter(string myName, string opponentName, TierInfo myTierInfo, TierInfo oppTierInfo) :
            base(myName, opponentName, 0)
        {
            MyTierInfo = myTierInfo;
            OppTierInfo = oppTierInfo;
        }
    }
}
