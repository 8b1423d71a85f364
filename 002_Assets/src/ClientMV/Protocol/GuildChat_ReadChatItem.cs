/*
 * Payloads for reading one guild chat item. The request gives its long chat index, and the reply
 * returns that single GuildChatItem.
 */
using EvtaRel;
using DrasaBex;
using System.Collections.Generic;

namespace ClientMV.Protocol
{
    public class GuildChat_ReadChatItem
    {
        public class Arg : IJsonMessage
        {
            public long chatIndex;
            public Arg(long chatIndex)
            {
                this.chatIndex = chatIndex;
            }
        }

        public class Ret : IJsonMessage
        {
            public GuildChatItem item;
            public Ret(GuildChatItem item)
            {
                this.item = item;
            }
        }
    }
}
