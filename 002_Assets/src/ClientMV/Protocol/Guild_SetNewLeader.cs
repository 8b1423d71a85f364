/*
 * Message pair for handing guild leadership to another member: Arg names the new leader by user
 * name, asserted non-null after assignment, and Ret returns the GuildResponse.
 */
using EvtaRel;
using DrasaBex;
using System.Collections.Generic;

namespace ClientMV.Protocol
{
    public class Guild_SetNewLeader
    {
        public class Arg : IJsonMessage
        {
            public string newLeaderName;
            public Arg(string newLeaderName)
            {
                this.newLeaderName = newLeaderName;
                Assert.IsNotNull(newLeaderName, "must not be null: newLeaderName string");
            }
        }

        public class Ret : IJsonMessage
        {
            public GuildResponse response;
            public Ret(GuildResponse response)
            {
                this.response = response;
            }
        }
    }
}
