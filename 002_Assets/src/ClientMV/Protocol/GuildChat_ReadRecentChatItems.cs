/*
 * Payloads for reading recent guild chat items. afterIndex is nullable, so a request may be sent
 * with no index at all. The reply is a list of GuildChatItem entries.
 */
using EvtaRel;
using DrasaBex;
using System.Collections.Generic;

namespace ClientMV.Protocol
{
    public class GuildChat_ReadRecentChatItems
    {
        public class Arg : IJsonMessage
        {
            public long? afterIndex;
            public Arg(long? afterIndex)
            {
                this.afterIndex = afterIndex;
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
