// Stands in for the game server: what it keeps of one client's session across its sockets.
using System;
using System.Collections.Generic;

namespace GameServer
{
    internal class Session
    {
        public long Id;
        public string Secret;
        public string Key;

        public uint LastReceivedMessageId; // last game-logic message id taken from the client
        public uint LastSentMessageId;

        // Game-logic messages sent (encoded) and not yet acknowledged by the client; sent again after a session repair.
        public Queue<KeyValuePair<uint, ArraySegment<byte>>> Unacked = new Queue<KeyValuePair<uint, ArraySegment<byte>>>();

        public Peer Peer; // the socket the session is on now; null while the client is away
    }
}
