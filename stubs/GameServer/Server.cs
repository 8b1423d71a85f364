// Stands in for the game server: listens on 127.0.0.1 and speaks 001_Client's wire protocol (Protocol.cs) through
// 001's own MessageEncoding and BufferedTCPStream: login with its parameters, session key, game-logic messages with
// their ids and acknowledgements, ping/pong, session repair and kick. The game logic is the caller's Handler.
using System;
using System.Collections.Generic;
using System.Net;
using System.Net.Sockets;
using System.Threading;
using DrasaBex;

namespace GameServer
{
    public class Server : IDisposable
    {
        // Game logic: the payload of a client's game-logic message in, the payload of the answer out (null: no answer).
        // Called on the server's thread. An exception kicks the client with KickReason.UnhandledException.
        public Func<byte[], byte[]> Handler;

        // Login: the client's login parameters in; false kicks it with KickReason.LoginFailed. null lets every login in.
        public Func<Dictionary<string, string>, bool> LoginCheck;

        // Called on the server's thread when a session has logged in (its id), after LoginOK: the place to Push what a new session gets.
        public Action<long> LoggedIn;

        private readonly bool useWeakEncryption;
        private readonly TcpListener listener;
        private readonly Thread thread;
        private readonly object sync = new object();
        private bool disposed; // locks: sync
        private readonly System.Collections.Concurrent.ConcurrentQueue<KeyValuePair<long, byte[]>> pushes = new System.Collections.Concurrent.ConcurrentQueue<KeyValuePair<long, byte[]>>();

        private readonly List<Peer> peers = new List<Peer>();
        private readonly Dictionary<long, Session> sessions = new Dictionary<long, Session>();
        private long lastSessionId;

        // port 0: any free port (see Port)
        public Server(int port, bool useWeakEncryption = true)
        {
            this.useWeakEncryption = useWeakEncryption;
            listener = new TcpListener(IPAddress.Loopback, port);
            listener.Start();
            Port = ((IPEndPoint)listener.LocalEndpoint).Port;
            thread = new Thread(Run) { IsBackground = true, Name = "GameServer" };
            thread.Start();
        }

        public int Port { get; }

        // In the form of ConnectionArgument.ServerEndpoint
        public string Endpoint
        {
            get { return "127.0.0.1:" + Port; }
        }

        // Drops the session's socket at once (reset); the session stays for a repair.
        public void DropSocket(long sessionId)
        {
            lock (sync)
            {
                Session session;
                if (sessions.TryGetValue(sessionId, out session) && session.Peer != null)
                {
                    Drop(session.Peer);
                }
            }
        }

        public void Kick(long sessionId, KickReason reason)
        {
            lock (sync)
            {
                Session session;
                if (sessions.TryGetValue(sessionId, out session))
                {
                    sessions.Remove(sessionId);
                    if (session.Peer != null)
                    {
                        Kick(session.Peer, reason);
                    }
                }
            }
        }

        // Sends a game-logic message of the server's own (not an answer) to the session; kept until acknowledged. From
        // another thread (another server's, whose user's call tells this server's user) it is queued for this server's
        // thread, so that two servers telling each other's users at once don't wait for each other's lock.
        public void Push(long sessionId, byte[] payload)
        {
            if (Thread.CurrentThread != thread)
            {
                pushes.Enqueue(new KeyValuePair<long, byte[]>(sessionId, payload));
                return;
            }
            lock (sync)
            {
                Session session;
                if (sessions.TryGetValue(sessionId, out session))
                {
                    SendGameLogic(session, payload);
                }
            }
        }

        public void Dispose()
        {
            lock (sync)
            {
                if (disposed)
                {
                    return;
                }
                disposed = true;
                listener.Stop();
                foreach (var peer in peers)
                {
                    peer.Stream.Dispose();
                }
                peers.Clear();
                sessions.Clear();
            }
            thread.Join(1000);
        }

        private void Run()
        {
            while (true)
            {
                lock (sync)
                {
                    if (disposed)
                    {
                        return;
                    }
                    KeyValuePair<long, byte[]> push;
                    while (pushes.TryDequeue(out push))
                    {
                        Push(push.Key, push.Value);
                    }
                    while (listener.Pending())
                    {
                        Socket socket = listener.AcceptSocket();
                        socket.Blocking = false;
                        socket.NoDelay = true;
                        peers.Add(new Peer(socket));
                    }
                    foreach (var peer in peers.ToArray())
                    {
                        if (!peers.Contains(peer))
                        {
                            continue; // closed meanwhile (replaced by a repair)
                        }
                        try
                        {
                            Poll(peer);
                        }
                        catch (Exception)
                        {
                            Close(peer); // a message it could not read
                        }
                    }
                }
                Thread.Sleep(1);
            }
        }

        private void Poll(Peer peer)
        {
            SocketError sendRet = peer.Stream.DoSend();
            if (peer.Kicked)
            {
                return;
            }
            SocketError receiveRet = peer.Stream.DoReceive();
            bool closedByClient = peer.Socket.Poll(0, SelectMode.SelectRead) && peer.Socket.Available == 0;
            if ((sendRet != SocketError.Success && sendRet != SocketError.WouldBlock)
                || (receiveRet != SocketError.Success && receiveRet != SocketError.WouldBlock))
            {
                Close(peer);
                return;
            }

            // The frame is the same both ways: the type read here is a MessageTypeCS.
            MessageTypeSC msgType;
            ArraySegment<byte> payload;
            while (!peer.Kicked && peers.Contains(peer)
                && MessageEncoding.TryGetNextMessage(useWeakEncryption, peer.Stream, out msgType, out payload))
            {
                Process(peer, (MessageTypeCS)(int)msgType, payload);
            }

            if (closedByClient && peers.Contains(peer))
            {
                Close(peer);
            }
        }

        private void Process(Peer peer, MessageTypeCS msgType, ArraySegment<byte> payload)
        {
            if (msgType == MessageTypeCS.Login)
            {
                var msg = new CS_Login();
                MessageEncoding.DecodeMessage(payload, ref msg);
                if (msg.protocolVersion != Constants.ProtocolVersion)
                {
                    Kick(peer, KickReason.ProtocolMismatch);
                    return;
                }
                if (LoginCheck != null && !LoginCheck(msg.loginParameters))
                {
                    Kick(peer, KickReason.LoginFailed);
                    return;
                }

                var session = new Session();
                session.Id = ++lastSessionId;
                session.Secret = Guid.NewGuid().ToString("N");
                session.Key = Guid.NewGuid().ToString("N");
                sessions.Add(session.Id, session);
                Attach(peer, session);

                Send(peer, new SC_LoginOK(session.Id, session.Secret, null));
                Send(peer, new SC_SetSessionKey(session.Key));
                if (LoggedIn != null)
                {
                    LoggedIn(session.Id);
                }
            }
            else if (msgType == MessageTypeCS.RepairSession)
            {
                var msg = new CS_RepairSession();
                MessageEncoding.DecodeMessage(payload, ref msg);
                Session session;
                if (!sessions.TryGetValue(msg.sessionId, out session) || msg.sessionKey != session.Key)
                {
                    Kick(peer, KickReason.SessionRepairFailed);
                    return;
                }
                if (msg.sessionSecret != session.Secret)
                {
                    Kick(peer, KickReason.WrongSessionSecret);
                    return;
                }
                if (session.Peer != null)
                {
                    Drop(session.Peer);
                }
                Attach(peer, session);

                Send(peer, new SC_RepairSessionOK(session.Id));
                foreach (var unacked in session.Unacked)
                {
                    peer.Stream.Send(unacked.Value);
                }
            }
            else if (peer.Session == null)
            {
                // Nothing but Login or RepairSession comes before the handshake.
                Close(peer);
            }
            else if (msgType == MessageTypeCS.GameLogicMessage)
            {
                var msg = new CS_GameLogicMessage();
                MessageEncoding.DecodeMessage(payload, ref msg);
                Session session = peer.Session;
                if (msg.messageId == session.LastReceivedMessageId + 1)
                {
                    session.LastReceivedMessageId = msg.messageId;
                    byte[] answer = null;
                    try
                    {
                        answer = Handler != null ? Handler(msg.payload.ToArray()) : null;
                    }
                    catch (Exception)
                    {
                        sessions.Remove(session.Id);
                        Kick(peer, KickReason.UnhandledException);
                        return;
                    }
                    if (answer != null)
                    {
                        SendGameLogic(session, answer);
                    }
                }
                // A message already taken (sent again after a repair) is acknowledged again.
                Send(peer, new SC_Ack(session.LastReceivedMessageId));
            }
            else if (msgType == MessageTypeCS.Ack)
            {
                var msg = new CS_Ack();
                MessageEncoding.DecodeMessage(payload, ref msg);
                Queue<KeyValuePair<uint, ArraySegment<byte>>> unacked = peer.Session.Unacked;
                while (unacked.Count > 0 && unacked.Peek().Key <= msg.lastReceivedMessageId)
                {
                    unacked.Dequeue();
                }
            }
            else if (msgType == MessageTypeCS.Ping)
            {
                Send(peer, new SC_Pong());
            }
            // MessageTypeCS.DebugCommand: this stand-in has no debug commands.
        }

        private void SendGameLogic(Session session, byte[] payload)
        {
            uint id = ++session.LastSentMessageId;
            ArraySegment<byte> encoded = Encode(new SC_GameLogicMessage(id, new ArraySegment<byte>(payload)));
            session.Unacked.Enqueue(new KeyValuePair<uint, ArraySegment<byte>>(id, encoded));
            if (session.Peer != null)
            {
                session.Peer.Stream.Send(encoded);
            }
        }

        private void Attach(Peer peer, Session session)
        {
            peer.Session = session;
            session.Peer = peer;
        }

        private void Kick(Peer peer, KickReason reason)
        {
            Send(peer, new SC_YouAreKicked(reason, new Dictionary<string, string>()));
            peer.Kicked = true; // its socket stays open until the message is out; closed at Dispose
            if (peer.Session != null)
            {
                peer.Session.Peer = null;
                peer.Session = null;
            }
        }

        private void Drop(Peer peer)
        {
            peer.Socket.LingerState = new LingerOption(true, 0); // reset, as a lost connection
            Close(peer);
        }

        private void Close(Peer peer)
        {
            peer.Stream.Dispose();
            peers.Remove(peer);
            if (peer.Session != null && peer.Session.Peer == peer)
            {
                peer.Session.Peer = null;
            }
        }

        private void Send<T>(Peer peer, T message) where T : struct, ISerializable, IHasTypeId<MessageTypeSC>
        {
            peer.Stream.Send(Encode(message));
        }

        private ArraySegment<byte> Encode<T>(T message) where T : struct, ISerializable, IHasTypeId<MessageTypeSC>
        {
            var frame = new ServerMessage<T>(message);
            return MessageEncoding.EncodeMessage(useWeakEncryption, ref frame);
        }

        // a session logged in and not yet dropped by Dispose
        public bool HasSession(long sessionId)
        {
            lock (sync)
            {
                return sessions.ContainsKey(sessionId);
            }
        }
    }
}
