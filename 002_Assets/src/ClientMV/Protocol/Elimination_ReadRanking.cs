/*
 * Elimination_ReadRanking call messages: Arg asks by seasonKey, which is asserted non-null. Ret
 * carries myInfo, an optional totalCount, three EliminationUserInfo lists for top, nearby and
 * friends, and userCaches keyed by long.
 */
using EvtaRel;
using DrasaBex;
using System.Collections.Generic;

namespace ClientMV.Protocol
{
    public class Elimination_ReadRanking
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
            public EliminationUserInfo myInfo;
            /// <summary>
            /// totalCount is a nullable int, so readers must handle a missing count separately from
            /// zero.
            /// </summary>
            public int? totalCount;
            public List<EliminationUserInfo> topRankers;
            public List<EliminationUserInfo> nearbyRankers;
            public List<EliminationUserInfo> friends;
            public Dictionary<long, UserCacheItem> userCaches;
            /// <summary>
            /// Nothing here is null-checked, so any of the lists or the userCaches dictionary may
            /// arrive null.
            /// </summary>
            public Ret(EliminationUserInfo myInfo, int? totalCount, List<EliminationUserInfo> topRankers, List<EliminationUserInfo> nearbyRankers, List<EliminationUserInfo> friends, Dictionary<long, UserCacheItem> userCaches)
            {
                this.myInfo = myInfo;
                this.totalCount = totalCount;
                this.topRankers = topRankers;
                this.nearbyRankers = nearbyRankers;
                this.friends = friends;
                this.userCaches = userCaches;
            }
        }
    }
}
