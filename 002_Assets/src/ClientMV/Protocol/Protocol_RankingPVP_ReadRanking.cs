/*
 * Defines the request and response shapes for reading the PVP ranking of one season. The request
 * names the season by seasonKey and asserts that it is not null. The response holds a nullable
 * player rank plus lists of top and nearby rankers.
 */
using System.Collections.Generic;
using DrasaBex;

namespace ClientMV.Protocol
{
    public class RankingPVP_ReadRanking
    {
        public class Arg : IJsonMessage
        {
            public string seasonKey;

            public Arg(string seasonKey)
            { 
                this.seasonKey = seasonKey;
                Assert.IsNotNull(seasonKey, "must not be null: seasonKey string");
            }
        }

        public class Ret : IJsonMessage
        {
            public int? myRank;
            public List<PVPRanker> topRankers;
            public List<PVPRanker> nearbyRankers;
            public Ret(int? myRank, List<PVPRanker> topRankers, List<PVPRanker> nearbyRankers)
            { 
                this.myRank = myRank;
                this.topRankers = topRankers;
                this.nearbyRankers = nearbyRankers;
            }
        }
    }
}
