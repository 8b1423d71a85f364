/*
 * Payloads for reading a batch of guild chat items. The request passes a beforeIndex bound, and
 * the reply returns a list of GuildChatItem entries.
 */
using EvtaRel;
using DrasaBex;
using System.Collections.Generic;

namespace ClientMV.Protocol
{
    public class GuildChat_ReadChatItems
    {
        public class Arg : IJsonMessage
        {
            public long beforeIndex;
            public Arg(long beforeIndex)
            {
                this.beforeIndex = beforeIndex;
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
