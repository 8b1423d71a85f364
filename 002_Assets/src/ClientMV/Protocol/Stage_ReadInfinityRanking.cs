/*
 * Declares the Stage_ReadInfinityRanking pair: an empty Arg, and a Ret carrying an InfinityRanker
 * named myInfo, an optional total count, three InfinityRanker lists and a dictionary of
 * UserCacheItem keyed by long.
 */
using EvtaRel;
using DrasaBex;
using System.Collections.Generic;

namespace ClientMV.Protocol
{
    public class Stage_ReadInfinityRanking
    {
        public class Arg : IJsonMessage
        {
            public Arg()
            {
            }
        }

        public class Ret : IJsonMessage
        {
            public InfinityRanker myInfo;
            public int? totalCount;
            public List<InfinityRanker> topRankers;
            public List<InfinityRanker> nearbyRankers;
            public List<InfinityRanker> friends;
            public Dictionary<long, UserCacheItem> userCaches;

            public Ret(InfinityRanker myInfo, int? totalCount, List<InfinityRanker> topRankers, List<InfinityRanker> nearbyRankers, List<InfinityRanker> friends, Dictionary<long, UserCacheItem> userCaches)
            {
                this.myInfo = myInfo;
                this.totalCount = totalCount;
                this.topRankers = topRankers;
                this.nearbyRankers = nearbyRankers;
                this.friends = friends;
                this.userCaches = userCaches;
                // Only userCaches is null-checked. myInfo, totalCount and the three lists may each
                // be null, so readers must test them before use.
                Assert.IsNotNull(userCaches, "must not be null: userCaches Dictionary<long, UserCacheItem>");
            }
        }
    }
}
