/*
 * Payloads for syncing guild data. The request sends an integer member version, and the reply
 * returns a GuildResponse together with UserCacheItem entries keyed by long IDs.
 */
using EvtaRel;
using DrasaBex;
using System.Collections.Generic;

namespace ClientMV.Protocol
{
    public class Guild_Sync
    {
        public class Arg : IJsonMessage
        {
            public int memberVersion;
            public Arg(int memberVersion)
            {
                this.memberVersion = memberVersion;
            }
        }

        public class Ret : IJsonMessage
        {
            public GuildResponse response;
            public Dictionary<long, UserCacheItem> userCaches;
            public Ret(GuildResponse response, Dictionary<long, UserCacheItem> userCaches)
            {
                this.response = response;
                this.userCaches = userCaches;
            }
        }
    }
}
