/*
 * Turns a guild chat notification into a message: Parse reads a JSON array string, and the
 * constructor copies the chat index and update flag.
 */
using ClientMV.Protocol;
using Melvezo;
using Newtonsoft.Json.Linq;

namespace ClientMV
{
    internal class GuildChatMessage : MessageBase
    {
        public long ChatIndex { get; private set; }
        public bool Update { get; private set; }

        public GuildChatMessage(ChatNotification notification)
        {
            ChatIndex = notification.ChatIndex;
            Update = notification.Update;
        }

        public static GuildChatMessage Parse(string msg)
        {
            // Only the first element is read. Invalid JSON or an empty array throws instead of
            // returning null.
            var notification = JArray.Parse(msg)[0].ToObject<ChatNotification>();
            return new GuildChatMessage(notification);
        }
    }
}
