/*
 * Message pair for a guild search: Arg sends one keyword, and Ret returns a list of GuildResponse
 * entries together with a UserCacheItem map keyed by long.
 */
using EvtaRel;
using DrasaBex;
using System.Collections.Generic;

namespace ClientMV.Protocol
{
    public class Guild_Search
    {
        public class Arg : IJsonMessage
        {
            public string keyword;
            public Arg(string keyword)
            {
                this.keyword = keyword;
                Assert.IsNotNull(keyword, "must not be null: keyword string");
            }
        }

        public class Ret : IJsonMessage
        {
            public List<GuildResponse> response;
            public Dictionary<long, UserCacheItem> userCaches;
            /// <summary>
            /// Neither the list nor the map is checked, so a reply can carry null or empty ones.
            /// </summary>
            public Ret(List<GuildResponse> response, Dictionary<long, UserCacheItem> userCaches)
            {
                this.response = response;
                this.userCaches = userCaches;
            }
        }
    }
}
