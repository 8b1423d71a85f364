/*
 * Message pair for renaming a guild: Arg holds the new name, asserted non-null after assignment,
 * and Ret returns the GuildResponse from the reply.
 */
using EvtaRel;
using DrasaBex;
using System.Collections.Generic;

namespace ClientMV.Protocol
{
    public class Guild_Rename
    {
        public class Arg : IJsonMessage
        {
            public string newName;
            public Arg(string newName)
            {
                this.newName = newName;
                Assert.IsNotNull(newName, "must not be null: newName string");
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
