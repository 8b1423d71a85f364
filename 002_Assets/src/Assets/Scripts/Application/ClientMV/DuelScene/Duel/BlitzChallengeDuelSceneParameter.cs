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

        public TierInfo MyTierInfo;
        public TierInfo OppTierInfo;

        [JsonConstructor]
        public BlitzChallengeDuelSceneParameter(string myName, string opponentName, TierInfo myTierInfo, TierInfo oppTierInfo) :
            base(myName, opponentName, 0)
        {
            MyTierInfo = myTierInfo;
            OppTierInfo = oppTierInfo;
        }
    }
}
