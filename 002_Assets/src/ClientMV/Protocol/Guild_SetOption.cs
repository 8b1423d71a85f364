/*
 * Message pair for changing guild settings: Arg takes the same settings as Guild_Create.Arg
 * without the name and adds a notice string, and Ret returns the GuildResponse.
 */
using EvtaRel;
using DrasaBex;
using System.Collections.Generic;

namespace ClientMV.Protocol
{
    public class Guild_SetOption
    {
        public class Arg : IJsonMessage
        {
            public string emblemName;
            public string location;
            public bool isPublic;
            public int minLimitLevel;
            public int maxLimitLevel;
            public string notice;
            /// <summary>
            /// All six values go into one request, so a caller changing a single setting must still
            /// supply the others. The three strings are asserted non-null once assigned, while the
            /// bool and ints are not checked.
            /// </summary>
            public Arg(string emblemName, string location, bool isPublic, int minLimitLevel, int maxLimitLevel, string notice)
            {
                this.emblemName = emblemName;
                this.location = location;
                this.isPublic = isPublic;
                this.minLimitLevel = minLimitLevel;
                this.maxLimitLevel = maxLimitLevel;
                this.notice = notice;
                Assert.IsNotNull(emblemName, "must not be null: emblemName string");
                Assert.IsNotNull(location, "must not be null: location string");
                Assert.IsNotNull(notice, "must not be null: notice string");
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
