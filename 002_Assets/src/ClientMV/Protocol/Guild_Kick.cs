/*
 * Message pair for removing a member by name: Arg names the target user, and Ret returns a
 * GuildResponse with a UserCacheItem map keyed by long.
 */
using EvtaRel;
using DrasaBex;
using System.Collections.Generic;

namespace ClientMV.Protocol
{
    public class Guild_Kick
    {
        public class Arg : IJsonMessage
        {
            public string targetUserName;
            public Arg(string targetUserName)
            {
                this.targetUserName = targetUserName;
                Assert.IsNotNull(targetUserName, "must not be null: targetUserName string");
            }
        }

        public class Ret : IJsonMessage
        {
            public GuildResponse response;
            public Dictionary<long, UserCacheItem> userCaches;
            /// <summary>
            /// Neither argument is checked, so a reply may hold null in either field.
            /// </summary>
            public Ret(GuildResponse response, Dictionary<long, UserCacheItem> userCaches)
            {
                this.response = response;
                this.userCaches = userCaches;
            }
        }
    }
}
