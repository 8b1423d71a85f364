/*
 * Keeps one game session alive over TCP and hides reconnects from the caller. Start runs a login
 * on a BackgroundHandshake. PerformIO, called repeatedly from the main thread, polls that
 * handshake; once connected it pings, sends, receives and dispatches server messages. A broken
 * link, 45 s of silence or SwappedOut starts a session repair with the stored id, secret and key.
 * Outgoing game messages get rising ids and stay queued until acknowledged, so a repair resends
 * them all. Incoming ids at or below the last one seen are ignored.
 */
using System;
using System.Collections.Generic;
using System.Net.Sockets;

namespace DrasaBex
{
    public class Connection : IDisposable
    {
        private ConnectionArgument arg;
        private IConnectionCallback callback;
        private Logger logger;

        /// <summary>
        /// Handshaking and SessionRepairStarted mean a BackgroundHandshake is running, and
        /// ConnectionEstablished means tcpStream is live. Only Dispose moves out of Kicked.
        /// </summary>
        public enum State
        {
            Idle,
            Handshaking,
            ConnectionEstablished,

            SessionRepairStarted,
            SessionRepairFailed, // 한번 실패하면 다시 Repair를 시도하지 않습니다. Connection을 새로 만들어야 합니다.

            Kicked,
            Disposed,

            Connected = ConnectionEstablished, // StartSceneModule 이 부르는 이름
            Ready = ConnectionEstablished, // ReconnectSceneMainModule 이 부르는 이름
        }
        /// <summary>
        /// Starts as Idle, the enum's default value.
        /// </summary>
        private State state;

        /// <summary>
        /// Set by DoBeginLogin and DoBeginSessionRepair. PerformIO clears it once the result is
        /// collected.
        /// </summary>
        private BackgroundHandshake handshake;

        /// <summary>
        /// Filled by each successful handshake and reused by DoBeginSessionRepair; null before the
        /// first login succeeds.
        /// </summary>
        private long? sessionId;
        private string sessionSecret;
        /// <summary>
        /// Set only from a login reply that carries it; a repair keeps the previous value.
        /// </summary>
        private string serverPublicIP;

        /// <summary>
        /// Id of the last game message passed to the callback, and the next must be exactly one
        /// more. It survives repairs, so messages the server sends again are recognised as
        /// duplicates.
        /// </summary>
        private uint lastReceivedMessageId = 0;
        /// <summary>
        /// Incremented before use, so the first game message has id 1.
        /// </summary>
        private uint lastSentMessageId = 0;

        /// <summary>
        /// Encoded game messages not yet covered by an Ack, oldest first. Ids rise along the queue,
        /// which ProcessReceivedAck relies on.
        /// </summary>
        private Queue<RetransmittableSendBuffer> sendQueue = new Queue<RetransmittableSendBuffer>();

        /// <summary>
        /// ProcessPing checks these against 30 s and 45 s. ProcessHandshakeResult resets both on
        /// each successful handshake.
        /// </summary>
        private DateTime lastPingSentTime = DateTime.UtcNow;
        private DateTime lastMsgReceivedTime = DateTime.UtcNow;

        private BufferedTCPStream tcpStream;
        /// <summary>
        /// Latest key from SetSessionKey, sent with the next repair; null if none has arrived.
        /// </summary>
        private string sessionKey;

        public Connection(ConnectionArgument arg, IConnectionCallback callback)
        {
            this.callback = callback;
            this.arg = arg;
            this.logger = new Logger(callback);
        }

        // Call from main thread
        public State CurrentState
        {
            get { return state; }
        }

        /// <summary>
        /// Closes the live stream and tells an unfinished handshake to drop its result, so a
        /// connection that completes in the background is disposed rather than handed over.
        /// </summary>
        public void Dispose()
        {
            if (tcpStream != null)
            {
                tcpStream.Dispose();
                tcpStream = null;
            }
            if (handshake != null)
            {
                handshake.DisposeResult();
                handshake = null;
            }
            state = State.Disposed;
        }

        // Call from main thread
        public void Start()
        {
            // Allowed only in Idle, the initial state and the state after a failed login;
            // otherwise it only logs.
            if (state == State.Idle)
            {
                DoBeginLogin(Connection.State.Handshaking);
            }
            else
            {
                logger.Warning("Start를 부르기에 적절한 때가 아닙니다. state = " + state);
                return;
            }
        }

        // Call from main thread
        public void EnqueueGameLogicMessageToServer(byte[] payload)
        {
            // 큐에 넣어두고, 연결이 복구되면 보낸다.

            lastSentMessageId++;

            // Each game message is encoded once, given the next id and queued before any send. A
            // message enqueued during a handshake or repair therefore goes out when
            // ProcessHandshakeResult replays the queue. When connected, it is also sent at once.
            var msg = new CS_GameLogicMessage();
            msg.messageId = lastSentMessageId;
            msg.payload = new ArraySegment<byte>(payload);

            ArraySegment<byte> encodedMessage = MessageEncoding.EncodeMessage(arg.UseWeakEncryption, ref msg);

            var buf = new RetransmittableSendBuffer(this.lastSentMessageId, encodedMessage);
            sendQueue.Enqueue(buf);

            if (state == State.ConnectionEstablished)
            {
                tcpStream.Send(encodedMessage);
            }
        }

        // Call from main thread
        public void PerformIO()
        {
            // Any failure in this chain drops the stream and starts a repair within the same call.
            // That means 45 s without a message, or DoSend or DoReceive returning something other
            // than Success or WouldBlock.
            if (state == State.ConnectionEstablished)
            {
                // Try ping
                if (ProcessPing())
                {
                    // Try send
                    var sendRet = tcpStream.DoSend();
                    if (sendRet == SocketError.Success || sendRet == SocketError.WouldBlock)
                    {
                        // Try receive
                        var receiveRet = tcpStream.DoReceive();
                        if (receiveRet == SocketError.Success || receiveRet == SocketError.WouldBlock)
                        {
                            ProcessReceivedMessages();

                            // OK
                            return;
                        }
                    }
                }

                // Disconnected
                tcpStream.Dispose();
                tcpStream = null;

                DoBeginSessionRepair(Connection.State.SessionRepairStarted);
                callback.SessionRepairStarted();

                return;
            }
            else if (state == State.Handshaking || state == State.SessionRepairStarted)
            {
                // The handshake is cleared before its result is processed, so the result is
                // handled once and a repair started later installs a new handshake.
                var result = handshake.TryGetResult();
                if (result != null)
                {
                    handshake = null;
                    ProcessHandshakeResult(result);
                }
            }
        }

        // Call from main thread
        public void Disconnect_Debug()
        {
            // Only backdates the last ping time, so the next PerformIO in ConnectionEstablished
            // sends a ping at once; nothing is closed here.
            this.lastPingSentTime = DateTime.MinValue;
        }

        // Call from main thread
        private bool ProcessPing()
        {
            // 서버가 대답이 없으면 끊습니다.
            // Ack = 1초마다, 혹은 메시지 도착 즉시 올 것입니다.
            // Pong = 30초마다 올 것입니다.
            if (lastMsgReceivedTime + TimeSpan.FromSeconds(45) < DateTime.UtcNow)
            {
                // Returning false tells PerformIO to drop the stream and start a repair. With the
                // last message at 0 s, the first call after 45 s gets here.
                logger.Verbose("오랫동안 메시지를 받지 못해서 커넥션을 버립니다.");
                return false;
            }

            // Ping
            if (lastPingSentTime + TimeSpan.FromSeconds(30) < DateTime.UtcNow)
            {
                // With the last ping at 0 s, the next one goes out on the first call after 30 s.
                if (tcpStream != null)
                {
                    CS_Ping msg = new CS_Ping();
                    ArraySegment<byte> encodedMsg = MessageEncoding.EncodeMessage(arg.UseWeakEncryption, ref msg);
                    tcpStream.Send(encodedMsg);

                    lastPingSentTime = DateTime.UtcNow;
                }
            }

            return true;
        }

        // Call from main thread
        private void ProcessReceivedMessages()
        {
            MessageTypeSC msgType;
            ArraySegment<byte> payload;
            // Drains every complete message already buffered. Any message type, Pong included,
            // refreshes lastMsgReceivedTime. YouAreKicked and SwappedOut end the loop at once.
            while (MessageEncoding.TryGetNextMessage(arg.UseWeakEncryption, tcpStream, out msgType, out payload))
            {
                lastMsgReceivedTime = DateTime.UtcNow;

                if (msgType == MessageTypeSC.GameLogicMessage)
                {
                    ProcessReceivedGameLogicMessage(payload);
                }
                else if (msgType == MessageTypeSC.Ack)
                {
                    ProcessReceivedAck(payload);
                }
                else if (msgType == MessageTypeSC.YouAreKicked)
                {
                    this.state = State.Kicked;

                    SC_YouAreKicked msg = new SC_YouAreKicked();
                    MessageEncoding.DecodeMessage(payload, ref msg);

                    this.callback.KickedByServer(msg.reason, msg.detail);
                    return; // 그 후의 계속되는 처리는 아무 의미가 없습니다. Kicked 상태
                }
                else if (msgType == MessageTypeSC.Pong)
                {
                    // lastMsgReceivedTime을 갱신하는 것 이상으로, 해야 할 일이 없습니다.
                }
                else if (msgType == MessageTypeSC.SetSessionKey)
                {
                    SC_SetSessionKey msg = new SC_SetSessionKey();
                    MessageEncoding.DecodeMessage(payload, ref msg);

                    // Only stored here; it travels with the next CS_RepairSession.
                    this.sessionKey = msg.sessionKey;
                }
                else if (msgType == MessageTypeSC.SwappedOut)
                {
                    // Same path as a broken link in PerformIO: drop the stream and start a repair.
                    tcpStream.Dispose();
                    tcpStream = null;

                    DoBeginSessionRepair(Connection.State.SessionRepairStarted);
                    callback.SessionRepairStarted();

                    return;
                }
                else
                {
                    logger.Warning("예상하지 않은 타입의 메시지가 도착: " + msgType);
                }
            }
        }

        // Call from main thread
        private void ProcessReceivedGameLogicMessage(ArraySegment<byte> payload)
        {
            // With lastReceivedMessageId = 7, id 8 is delivered, recorded and acknowledged. Id 5
            // or 7 is ignored as a resend, and id 10 is only logged, neither delivered nor
            // acknowledged.
            SC_GameLogicMessage msg = new SC_GameLogicMessage();
            MessageEncoding.DecodeMessage(payload, ref msg);

            if (msg.messageId == this.lastReceivedMessageId + 1)
            {
                logger.Verbose("정상 패킷 수신. messageId = " + msg.messageId);
                this.lastReceivedMessageId = msg.messageId;

                // 메시지를 처리합니다
                callback.ReceivedGameLogicMessageFromServer(msg.payload);

                // Ack를 보냅니다
                CS_Ack ack = new CS_Ack();
                ack.lastReceivedMessageId = msg.messageId;
                ArraySegment<byte> ackMessage = MessageEncoding.EncodeMessage(arg.UseWeakEncryption, ref ack);
                tcpStream.Send(ackMessage);
            }
            else if (msg.messageId <= this.lastReceivedMessageId)
            {
                // 이미 받음
                logger.Verbose("이미 받은 패킷을 또 받았습니다. messageId = " + msg.messageId);
            }
            else
            {
                // 건너뜀! 왜! TCP에서 이런 일은 일어나지 않아야 합니다. 버그입니다.
                logger.Warning("messageId를 건너뛰었습니다! 이게 어찌된 일일까요! messageId = " + msg.messageId);
            }
        }

        // Call from main thread
        private void ProcessReceivedAck(ArraySegment<byte> payload)
        {
            // An Ack is cumulative, so every queued message with an id up to the acknowledged one
            // is dropped. With queued ids 3, 4, 5, Ack 4 removes 3 and 4 and keeps 5. An Ack older
            // than the queue head removes nothing.
            SC_Ack msg = new SC_Ack();
            MessageEncoding.DecodeMessage(payload, ref msg);

            while (sendQueue.Count > 0)
            {
                var next = sendQueue.Peek();
                if (next.MessageId > msg.lastReceivedMessageId)
                {
                    break;
                }

                sendQueue.Dequeue();
            }
        }

        // Call from main thread
        private void ProcessHandshakeResult(BackgroundHandshake.Result result)
        {
            // On success the new stream is adopted and the ping and silence timers restart, so a
            // long repair does not trip the 45 s limit at once. Every unacknowledged message is
            // then sent on the new stream in id order. A kick ends in Kicked. Other failures
            // return to Idle after a login, or go to SessionRepairFailed after a repair.
            if (result.Code == HandshakeResultCode.Success)
            {
                tcpStream = result.Stream;
                sessionId = result.SessionId;
                sessionSecret = result.SessionSecret;
                // A repair result has no PublicIP, so the address learned at login is kept.
                if (result.PublicIP != null)
                {
                    serverPublicIP = result.PublicIP;
                }

                lastPingSentTime = lastMsgReceivedTime = DateTime.UtcNow;
                foreach (var msg in sendQueue)
                {
                    tcpStream.Send(msg.EncodedMessage);
                }

                if (state == State.Handshaking)
                {
                    state = State.ConnectionEstablished;
                    callback.HandshakeSucceeded(result.SessionId);
                }
                else if (state == State.SessionRepairStarted)
                {
                    state = State.ConnectionEstablished;
                    callback.SessionRepairSucceeded(result.SessionId);
                }
                else
                {
                    logger.Warning($"어쩌다 ProcessHandshakeResult로 들어왔지? ㄷㄷ state = {state}");
                }
            }
            else if (result.Code == HandshakeResultCode.KickedByServer)
            {
                this.state = State.Kicked;

                this.callback.KickedByServer(result.KickReason.Value, result.KickDetail);
                return; // 그 후의 계속되는 처리는 아무 의미가 없습니다. Kicked 상태
            }
            else
            {
                if (state == State.Handshaking)
                {
                    state = State.Idle;
                    callback.HandshakeFailed(result.Code);
                }
                else if (state == State.SessionRepairStarted)
                {
                    state = State.SessionRepairFailed;
                    callback.SessionRepairFailed(result.Code);
                } else
                {
                    logger.Warning($"어쩌다 ProcessHandshakeResult로 들어왔지? ㄷㄷ state = {state}");
                }
            }
        }

        /// <summary>
        /// Restarts a repair from SessionRepairFailed with the stored session data. Unlike the
        /// automatic repair in PerformIO, it does not call callback.SessionRepairStarted.
        /// </summary>
        public void RetrySessionRepair()
        {
            if (state != State.SessionRepairFailed)
            {
                logger.Warning($"RetrySessionRepair를 부르기 적절한 때가 아닙니다. state = {state}");
                return;
            }
            DoBeginSessionRepair(Connection.State.SessionRepairStarted);
        }

        // Call from main thread
        private void DoBeginLogin(State newState)
        {
            // Mode is left unset, so the handshake uses its default, Login. CommunicationTimeoutMS
            // becomes the handshake timeout.
            this.state = newState;

            var arg = new BackgroundHandshake.Argument();
            arg.ConnectTimeoutMS = this.arg.ConnectTimeoutMS;
            arg.ConnectionFailureWaitMS = this.arg.ConnectionFailureWaitMS;
            arg.HandshakeTimeoutMS = this.arg.CommunicationTimeoutMS;
            arg.ServerEndpoint = this.arg.ServerEndpoint;
            arg.GameName = this.arg.GameName;
            arg.LoginParameters = this.arg.LoginParameters;
            arg.Logger = this.logger;
            arg.UseWeakEncryption = this.arg.UseWeakEncryption;
            this.handshake = new BackgroundHandshake(arg);
        }

        // Call from main thread
        private void DoBeginSessionRepair(State newState)
        {
            // Reuses the id, secret and key from the last successful handshake, and connects to
            // the public IP learned at login when there is one.
            this.state = newState;

            var arg = new BackgroundHandshake.Argument();
            arg.ConnectTimeoutMS = this.arg.ConnectTimeoutMS;
            arg.ConnectionFailureWaitMS = this.arg.ConnectionFailureWaitMS;
            arg.HandshakeTimeoutMS = this.arg.CommunicationTimeoutMS;
            arg.ServerEndpoint = this.MakeServerEndpointUsingServerPublicIP();
            arg.Mode = BackgroundHandshake.Mode.RepairSession;
            arg.SessionId = this.sessionId;
            arg.SessionSecret = this.sessionSecret;
            arg.SessionKey = this.sessionKey;
            arg.Logger = this.logger;
            arg.UseWeakEncryption = this.arg.UseWeakEncryption;
            this.handshake = new BackgroundHandshake(arg);
        }

        /// <summary>
        /// Replaces the host part with serverPublicIP and keeps the port, so name:7000 becomes
        /// serverPublicIP followed by :7000. If ServerEndpoint does not split into exactly two
        /// parts, as with a multi-line list, it is returned unchanged.
        /// </summary>
        private string MakeServerEndpointUsingServerPublicIP()
        {
            if (this.serverPublicIP == null)
                return this.arg.ServerEndpoint;
            var tokens = this.arg.ServerEndpoint.Split(new char[] { ':' });
            if (tokens.Length != 2)
            {
                logger.Warning("ServerEndpoint는 '주소:포트' 형식이어야 합니다.");
                return this.arg.ServerEndpoint;
            }
            return $"{this.serverPublicIP}:{tokens[1]}";
        }

        // Call from main thread
        public void EnqueueDebugCommand(string command, params string[] args)
        {
            // Sent directly, with no message id and no queueing, so it is not resent after a
            // repair. It uses tcpStream, which is set only in ConnectionEstablished.
            var msg = new CS_DebugCommand();
            msg.command = command;
            msg.args = new List<string>(args);

            ArraySegment<byte> encodedMessage = MessageEncoding.EncodeMessage(arg.UseWeakEncryption, ref msg);
            tcpStream.Send(encodedMessage);
        }
    }
}
