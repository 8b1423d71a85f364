/*
 * GuildChat_RequestCard call messages: Arg sends a lastIndex and the requested CardName, and Ret
 * returns a list of GuildChatItem entries rather than a userPatch.
 */
using EvtaRel;
using DrasaBex;
using System.Collections.Generic;

namespace ClientMV.Protocol
{
    public class GuildChat_RequestCard
    {
        public class Arg : IJsonMessage
        {
            /// <summary>
            /// lastIndex is a long with no range check here.
            /// </summary>
            public long lastIndex;
            public CardName cardName;
            public Arg(long lastIndex, CardName cardName)
            {
                this.lastIndex = lastIndex;
                this.cardName = cardName;
                Assert.IsNotNull(cardName, "must not be null: cardName CardName");
            }
        }

        public class Ret : IJsonMessage
        {
            public List<GuildChatItem> items;
            public Ret(List<GuildChatItem> items)
            {
                this.items = items;
            }
        }
    }
}
