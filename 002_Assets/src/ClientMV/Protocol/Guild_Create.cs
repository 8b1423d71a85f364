/*
 * Defines the two message shapes for one guild-creation call: Arg holds the settings the client
 * sends, and Ret holds what comes back, which is a DocumentPatch, one GuildResponse and a map of
 * UserCacheItem entries keyed by long. Both implement IJsonMessage and are plain field holders.
 */
using EvtaRel;
using DrasaBex;
using System.Collections.Generic;

namespace ClientMV.Protocol
{
    public class Guild_Create
    {
        public class Arg : IJsonMessage
        {
            public string name;
            public string emblemName;
            public string location;
            public bool isPublic;
            public int minLimitLevel;
            public int maxLimitLevel;
            /// <summary>
            /// Fields are assigned first and the three strings are asserted non-null afterwards.
            /// The bool and both level ints are value types and need no null check, and nothing
            /// here ties minLimitLevel to maxLimitLevel.
            /// </summary>
            public Arg(string name, string emblemName, string location, bool isPublic, int minLimitLevel, int maxLimitLevel)
            {
                this.name = name;
                this.emblemName = emblemName;
                this.location = location;
                this.isPublic = isPublic;
                this.minLimitLevel = minLimitLevel;
                this.maxLimitLevel = maxLimitLevel;
                Assert.IsNotNull(name, "must not be null: name string");
                Assert.IsNotNull(emblemName, "must not be null: emblemName string");
                Assert.IsNotNull(location, "must not be null: location string");
            }
        }

        public class Ret : IJsonMessage
        {
            public DocumentPatch userPatch;
            public GuildResponse response;
            public Dictionary<long, UserCacheItem> userCaches;
            public Ret(DocumentPatch userPatch, GuildResponse response, Dictionary<long, UserCacheItem> userCaches)
            {
                this.userPatch = userPatch;
                this.response = response;
                this.userCaches = userCaches;
            }
        }
    }
}
