/*
 * Message pair for asking to join a guild: Arg sends an account string and a comment, and Ret
 * returns a DocumentPatch rather than a GuildResponse.
 */
using EvtaRel;
using DrasaBex;
using System.Collections.Generic;

namespace ClientMV.Protocol
{
    public class Guild_RequestJoin
    {
        public class Arg : IJsonMessage
        {
            public string account;
            public string comment;
            public Arg(string account, string comment)
            {
                this.account = account;
                this.comment = comment;
                Assert.IsNotNull(account, "must not be null: account string");
                // The comment is asserted just like the account, so a caller with no message must
                // still pass a non-null string.
                Assert.IsNotNull(comment, "must not be null: comment string");
            }
        }

        public class Ret : IJsonMessage
        {
            public DocumentPatch userPatch;
            public Ret(DocumentPatch userPatch)
            {
                this.userPatch = userPatch;
            }
        }
    }
}
