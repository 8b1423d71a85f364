/*
 * Message pair for changing a member's rank: Arg names the target user and the GuildRank to give
 * them, and Ret returns the GuildResponse from the reply.
 */
using EvtaRel;
using DrasaBex;
using System.Collections.Generic;

namespace ClientMV.Protocol
{
    public class Guild_SetRank
    {
        public class Arg : IJsonMessage
        {
            public string targetUserName;
            public GuildRank newRank;
            public Arg(string targetUserName, GuildRank newRank)
            {
                this.targetUserName = targetUserName;
                this.newRank = newRank;
                Assert.IsNotNull(targetUserName, "must not be null: targetUserName string");
                Assert.IsNotNull(newRank, "must not be null: newRank GuildRank");
            }
        }

        public class Ret : IJsonMessage
        {
            public GuildResponse response;
            /// <summary>
            /// As in the other guild replies, the response is stored without any check.
            /// </summary>
            public Ret(GuildResponse response)
            {
                this.response = response;
            }
        }
    }
}
