// Stands in for the game server: one client socket.
using System.Net.Sockets;
using DrasaBex;

namespace GameServer
{
    internal class Peer
    {
        public Socket Socket;
        public BufferedTCPStream Stream;
        public Session Session; // null until Login or RepairSession succeeds
        public bool Kicked;     // YouAreKicked sent: nothing more is read from it

        public Peer(Socket socket)
        {
            Socket = socket;
            Stream = new BufferedTCPStream(socket);
        }
    }
}
