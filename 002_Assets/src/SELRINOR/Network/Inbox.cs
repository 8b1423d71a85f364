/*
 * Routes each inbox message from the server to a parser chosen by its type and dispatches the
 * parsed result through GameSystem. All five match-related types share the PVP match parser.
 */
using ClientMV.Protocol;
using Melvezo;

namespace SELRINOR.Network
{
    internal static class Inbox
    {
        public static void Dispatch(InboxMsg msg)
        {
            // Any inbox type not tested in this chain is ignored without dispatching anything.
            if (msg.type == InboxType.PVPMatch || msg.type == InboxType.RankingPVPMatch || msg.type == InboxType.LabArena || msg.type == InboxType.BlitzArena || msg.type == InboxType.BlitzPVPMatch)
            {
                GameSystem.Dispatch(ClientMV.PVPMatchMessage.Parse(msg.msg));
            }
            else if (msg.type == InboxType.Duel)
            {
                GameSystem.Dispatch(ClientMV.DuelMessage.Parse(msg.msg));
            }
            else if (msg.type == InboxType.FriendRequest)
            {
                GameSystem.Dispatch(ClientMV.FriendMessage.Parse(msg.msg));
            }
            else if (msg.type == InboxType.FriendPVP)
            {
                // Parsed into the general duel message type and dispatched only when parsing
                // returns a value; the guild branch applies the same null check.
                ClientMV.DuelMessage fm = ClientMV.FriendPVPMessage.Parse(msg.msg);
                if (fm != null)
                    GameSystem.Dispatch(fm);
            }
            else if (msg.type == InboxType.Guild)
            {
                ClientMV.GuildMessage sm = ClientMV.GuildMessage.Parse(msg.msg);
                if (sm != null)
                    GameSystem.Dispatch(sm);
            }
            else if (msg.type == InboxType.Chat)
            {
                // The chat type is parsed as a guild chat message.
                GameSystem.Dispatch(ClientMV.GuildChatMessage.Parse(msg.msg));
            }
            else if (msg.type == InboxType.LiveNotice)
            {
                GameSystem.Dispatch(ClientMV.LiveNoticeMessage.Parse(msg.msg));
            }
        }
    }
}
