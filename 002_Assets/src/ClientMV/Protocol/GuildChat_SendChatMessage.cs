/*
 * GuildChat_SendChatMessage call messages: Arg sends a lastIndex with the chat message text, and
 * Ret returns a list of GuildChatItem, like GuildChat_RequestCard.
 */
using EvtaRel;
using DrasaBex;
using System.Collections.Generic;

namespace ClientMV.Protocol
{
    public class GuildChat_SendChatMessage
    {
        public class Arg : IJsonMessage
        {
            public long lastIndex;
            public string message;
            public Arg(long lastIndex, string message)
            {
                this.lastIndex = lastIndex;
                this.message = message;
                // Only null is asserted, and the message's length and content are not checked
                // here.
                Assert.IsNotNull(message, "must not be null: message string");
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
