/*
 * Runs one login or session-repair handshake on its own thread, so DNS, connecting and the first
 * reply never block the caller. The constructor starts the thread. ThreadFunc picks an endpoint,
 * connects, sends CS_Login or CS_RepairSession and waits for the first server message. Each
 * outcome, including exceptions, becomes a Result through SetSuccess or SetFailure under
 * lock(this). The main thread polls TryGetResult until it is non-null and may call DisposeResult
 * at any time. If it does so before a success, the background thread disposes the stream itself
 * instead of handing it over.
 */
using System;
using System.Collections.Generic;
using System.Net.Sockets;
using System.IO;
using System.Net;

namespace DrasaBex
{
    // Login(Mode.Login) 또는 RepairSession(Mode.RepairSession)을 수행합니다.
    internal class BackgroundHandshake
    {
        public class Argument
        {
            public string ServerEndpoint;

            public int[] ConnectTimeoutMS = new int[] { 1000, 2000, 3000 }; // 최초 연결 타임아웃 시간. 이 길이로 재시도 횟수가 결정됩니다.
            public int ConnectionFailureWaitMS = 1000; // 연결에 한번 실패한 후 기다리는 시간
            /// <summary>
            /// Used as the socket send and receive timeout, and also as the deadline for the first
            /// reply, counted from after the first packet is handed to the stream.
            /// </summary>
            public int HandshakeTimeoutMS = 10000;

            public Logger Logger;
            public bool UseWeakEncryption;

            /// <summary>
            /// Defaults to Login, the first enum member, so a caller that never sets Mode performs
            /// a login.
            /// </summary>
            public Mode Mode;

            // Mode.Login
            public string GameName;
            public Dictionary<string, string> LoginParameters;

            // Mode.RepairSession
            public long? SessionId;
            /// <summary>
            /// In RepairSession mode ThreadFunc reads SessionId.Value, so a null id throws and the
            /// thread reports Unknown. SessionSecret is copied unchanged into the success Result.
            /// </summary>
            public string SessionSecret;
            public string SessionKey;
        }

        public enum Mode
        {
            Login,
            RepairSession,
        }

        /// <summary>
        /// Stream, SessionId, SessionSecret and PublicIP are filled only on Success, and Stream
        /// stays null if DisposeResult came first. KickReason and KickDetail are set only for
        /// KickedByServer. PublicIP is null after a repair.
        /// </summary>
        public class Result
        {
            public HandshakeResultCode Code;
            public BufferedTCPStream Stream;
            public string SessionSecret;
            public long SessionId;
            public KickReason? KickReason;
            public Dictionary<string, string> KickDetail;
            public string PublicIP;
        }

        // 백그라운드 스레드의 결과는 TryGetResult()로 폴링하는 방식으로 가져갑니다.
        private BackgroundHandshake.Argument arg;
        /// <summary>
        /// Null until the thread publishes an outcome through SetSuccess or SetFailure;
        /// DisposeResult sets it back to null.
        /// </summary>
        private BackgroundHandshake.Result result; // locks: this

        private Logger log;

        /// <summary>
        /// Set by DisposeResult; tells SetSuccess to dispose a new stream itself, since no one will
        /// collect it.
        /// </summary>
        private bool disposeResult; // locks: this

        /// <summary>
        /// The handshake starts here, with no separate start call. The thread body turns a
        /// FailureException into its code and kick data. Any other exception becomes Unknown, and
        /// so does a normal return that left no result.
        /// </summary>
        public BackgroundHandshake(BackgroundHandshake.Argument arg)
        {
            this.arg = arg;
            this.log = arg.Logger;
            arg.Logger.Verbose("AsyncHandshake 백그라운드 스레드를 시작하기 전");
            new System.Threading.Thread(() =>
            {
                log.Verbose("AsyncHandshake 백그라운드 스레드 시작");
                try
                {
                    ThreadFunc();
                    if (result == null)
                    {
                        log.Warning("AsyncHandshake 백그라운드 작업의 결과가 설정되지 않았습니다.");
                        SetFailure(HandshakeResultCode.Unknown, default(KickReason?), null);
                    }
                }
                catch (FailureException f)
                {
                    SetFailure(f.Code, f.KickReason, f.KickDetail);
                }
                catch (Exception e)
                {
                    log.Warning($"AsyncHandshake 백그라운드 스레드에서 모르는 예외 발생: {e.ToString()}");
                    SetFailure(HandshakeResultCode.Unknown, default(KickReason?), null);
                }
                log.Verbose("AsyncHandshake 백그라운드 스레드 종료");
            }
            ).Start();
        }

        // Call from main thread
        public Result TryGetResult()
        {
            // Returns null while the handshake is running. The lock pairs with the writes in
            // SetSuccess and SetFailure, so the main thread sees a fully filled Result.
            lock (this)
            {
                return result; // if null, it is not finished yet
            }
        }

        // Call from main thread
        public void DisposeResult()
        {
            // Disposes a delivered but uncollected stream. It then sets disposeResult, so a
            // success that arrives later is disposed in SetSuccess instead of being handed out.
            lock (this)
            {
                if (result != null)
                {
                    if (result.Stream != null)
                    {
                        result.Stream.Dispose();
                    }
                    result = null;
                }
                disposeResult = true;
            }
        }

        // Call from background thread only
        private void ThreadFunc()
        {
            // Connect
            string addr;
            ushort port;
            // Connects, sends the first packet and decodes the first reply. YouAreKicked becomes a
            // kick failure and SwappedOut a HandshakeTimeout. The OK message expected for the mode
            // (RepairSessionOK or LoginOK) becomes a success, and any other type becomes Unknown.
            ParseEndpoint(out addr, out port);
            Socket socket = Connect(addr, port);

            socket.NoDelay = true;
            socket.ReceiveTimeout = this.arg.HandshakeTimeoutMS;
            socket.SendTimeout = this.arg.HandshakeTimeoutMS;

            var tcpStream = new BufferedTCPStream(socket);

            // Handshake
            log.Verbose("첫 패킷을 보내려고 함");

            if (this.arg.Mode == Mode.RepairSession)
            {
                var msg = new CS_RepairSession();
                msg.sessionId = this.arg.SessionId.Value;
                msg.sessionSecret = this.arg.SessionSecret;
                msg.sessionKey = this.arg.SessionKey;
                tcpStream.Send(MessageEncoding.EncodeMessage(this.arg.UseWeakEncryption, ref msg));
            }
            else
            {
                // 첫 패킷은 Login으로 보냅니다
                if (this.arg.GameName == null)
                {
                    log.Warning($"GameName이 설정되어 있지 않습니다.");
                    throw new FailureException(HandshakeResultCode.Unknown);
                }
                var msg = new CS_Login();
                msg.gameName = this.arg.GameName;
                msg.protocolVersion = Constants.ProtocolVersion;
                msg.loginParameters = this.arg.LoginParameters;
                tcpStream.Send(MessageEncoding.EncodeMessage(this.arg.UseWeakEncryption, ref msg));
            }

            // 핸드쉐이크 응답을 기다림
            log.Verbose("첫 패킷을 보내고 응답을 기다리는 중");

            MessageTypeSC msgType;
            ArraySegment<byte> payload;
            System.DateTime timeLimit = DateTime.Now + TimeSpan.FromMilliseconds(this.arg.HandshakeTimeoutMS);
            WaitForNextMessage(tcpStream, timeLimit, out msgType, out payload);
            log.Info($"서버의 응답을 받았습니다:{msgType}");
            // From here on the main thread's PerformIO drives this stream, and it must not block
            // there; PerformIO accepts WouldBlock from DoSend and DoReceive as normal.
            socket.Blocking = false; // switch to non-blocking mode

            if (msgType == MessageTypeSC.YouAreKicked)
            {
                SC_YouAreKicked msg = new SC_YouAreKicked();
                MessageEncoding.DecodeMessage(payload, ref msg);

                // This constructor sets Code to KickedByServer, which Connection turns into its
                // Kicked state.
                throw new FailureException(msg.reason, msg.detail);
            }
            else
            {
                if (msgType == MessageTypeSC.SwappedOut)
                {
                    log.Info("서버가 SwappedOut을 보냈습니다. 종료 중인 것 같습니다. HandshakeTimeout으로 처리합니다.");
                    SetFailure(HandshakeResultCode.HandshakeTimeout, default(KickReason?), null);
                    return;
                }

                if (this.arg.Mode == Mode.RepairSession)
                {
                    if (msgType != MessageTypeSC.RepairSessionOK)
                    {
                        log.Warning($"서버가 기대하지 않은 응답을 보냈습니다..;; - {msgType}");
                        throw new FailureException(HandshakeResultCode.Unknown);
                    }

                    SC_RepairSessionOK repairSessionOK = new SC_RepairSessionOK();
                    MessageEncoding.DecodeMessage(payload, ref repairSessionOK);

                    // Only the session id is read from the repair reply. The secret comes from the
                    // argument and PublicIP is null, so Connection keeps the public IP it learned
                    // at login.
                    SetSuccess(tcpStream, repairSessionOK.sessionId, this.arg.SessionSecret, null);
                    return;
                }
                else if (msgType != MessageTypeSC.LoginOK)
                {
                    log.Warning($"서버가 기대하지 않은 응답을 보냈습니다..;; - {msgType}");
                    throw new FailureException(HandshakeResultCode.Unknown);
                }

                SC_LoginOK loginOK = new SC_LoginOK();
                MessageEncoding.DecodeMessage(payload, ref loginOK);

                // Succeed
                SetSuccess(tcpStream, loginOK.sessionId, loginOK.sessionSecret, loginOK.publicIP);
                return;
            }
        }

        // Call from background thread only
        private void ParseEndpoint(out string addr, out ushort port)
        {
            // ServerEndpoint may list several 'address:port' entries, one per line. Empty lines
            // are dropped and one entry is chosen at random, so lines a:7000 and b:7001 connect to
            // either a or b. The chosen entry must split on ':' into exactly two parts, so an
            // address containing ':' is rejected. The port must parse as 0-65535.
            var endpoints = arg.ServerEndpoint.Split(new char[] { '\n' }, StringSplitOptions.RemoveEmptyEntries);
            if (endpoints.Length == 0)
            {
                log.Warning("ServerEndpoint는 '주소:포트' 형식이어야 합니다.");
                throw new FailureException(HandshakeResultCode.FailedToConnect);
            }
            var tokens = endpoints[rng.Next(endpoints.Length)].Split(new char[] { ':' });
            if (tokens.Length != 2)
            {
                addr = null;
                port = 0;
                log.Warning("ServerEndpoint는 '주소:포트' 형식이어야 합니다.");
                throw new FailureException(HandshakeResultCode.FailedToConnect);
            }
            addr = tokens[0];
            if (!ushort.TryParse(tokens[1], out port))
            {
                log.Warning("포트 파싱 실패.");
                throw new FailureException(HandshakeResultCode.FailedToConnect);
            }
        }

        // Call from background thread only
        private Socket Connect(string addr, ushort port)
        {
            // Resolves the name once, then makes one attempt per ConnectTimeoutMS entry with a
            // fresh socket each time. It sleeps ConnectionFailureWaitMS after every failed
            // attempt, the last included. With the defaults {1000, 2000, 3000} and a 1000 ms wait,
            // an unreachable server costs about 1000+1000+2000+1000+3000+1000 = 9000 ms before
            // FailedToConnect.
            IPAddress ip = this.DnsLookup(addr);

            log.Info($"접속을 시도합니다: {addr}:{port} -> {ip}");
            foreach (int connectTimeoutMS in arg.ConnectTimeoutMS)
            {
                Socket socket = new Socket(ip.AddressFamily, SocketType.Stream, ProtocolType.Tcp);
                // 최초 연결은 Blocking IO로 합니다

                log.Verbose($"접속을 시작합니다");
                IAsyncResult connectAsyncResult = socket.BeginConnect(ip, port, null, null);
                DateTime timeLimit = DateTime.Now + TimeSpan.FromMilliseconds(connectTimeoutMS);
                // WaitOne can return before the deadline. The loop re-checks Connected and the
                // time left, and it stops waiting once none remains.
                while (!socket.Connected && DateTime.Now < timeLimit)
                {
                    int ms = (int)(timeLimit - DateTime.Now).TotalMilliseconds;
                    log.Verbose($"접속을 기다리는 중 ({ms}ms 남음)");
                    if (ms > 0)
                        connectAsyncResult.AsyncWaitHandle.WaitOne(ms, true);
                }

                if (socket.Connected)
                {
                    log.Info($"접속 성공");
                    return socket; // OK
                }
                else
                {
                    log.Verbose($"접속 실패, 재시도할 수 있습니다");
                    socket.Close();
                    System.Threading.Thread.Sleep(this.arg.ConnectionFailureWaitMS);
                }
            }
            log.Info($"접속 최종 실패");
            throw new FailureException(HandshakeResultCode.FailedToConnect);
        }

        private IPAddress DnsLookup(string addr)
        {
            log.Info($"DNS 조회 시작: [{addr}]");
            if (addr == "localhost" || addr == "127.0.0.1")
            {
                log.Info($"ㄴ 127.0.0.1");
                return IPAddress.Parse("127.0.0.1");
            }
            IPHostEntry ipHostEntry = Dns.GetHostEntry(addr);
            foreach(var a in ipHostEntry.AddressList)
            {
                log.Info($"ㄴ {a.ToString()}");
            }
            if (ipHostEntry.AddressList.Length == 0)
            {
                log.Warning("ipHostEntry.AddressList.Length == 0");
                throw new FailureException(HandshakeResultCode.FailedToConnect);
            }
            return ipHostEntry.AddressList[0];
        }

        /// <summary>
        /// Polls about once per millisecond, sending pending output and reading input. It returns
        /// as soon as MessageEncoding can cut one complete message from the receive buffer.
        /// Anything received after that message stays buffered in the stream for Connection to
        /// read. Throws HandshakeTimeout once timeLimit passes.
        /// </summary>
        private void WaitForNextMessage(BufferedTCPStream stream, DateTime timeLimit, out MessageTypeSC msgType, out ArraySegment<byte> payload)
        {
            while (DateTime.Now < timeLimit) // Assume that the time is successfully set
            {
                // Try send data and receive data
                stream.DoSend();
                stream.DoReceive();

                if (MessageEncoding.TryGetNextMessage(arg.UseWeakEncryption, stream, out msgType, out payload))
                {
                    return;
                }

                System.Threading.Thread.Sleep(TimeSpan.FromMilliseconds(1));
            }

            throw new FailureException(HandshakeResultCode.HandshakeTimeout);
        }

        /// <summary>
        /// When DisposeResult has already run, the stream is disposed here and Result.Stream stays
        /// null, though a Success result is still published.
        /// </summary>
        private void SetSuccess(BufferedTCPStream stream, long sessionId, string sessionSecret, string publicIP)
        {
            lock (this)
            {
                result = new Result();
                result.Code = HandshakeResultCode.Success;
                result.SessionId = sessionId;
                result.SessionSecret = sessionSecret;
                result.PublicIP = publicIP;

                if (disposeResult)
                {
                    stream.Dispose();
                }
                else
                {
                    result.Stream = stream;
                }
            }
        }

        private void SetFailure(HandshakeResultCode code, KickReason? kreason, Dictionary<string, string> kdetail)
        {
            lock (this)
            {
                result = new Result();
                result.Code = code;
                result.KickReason = kreason;
                result.KickDetail = kdetail;
            }
        }

        /// <summary>
        /// Carries a result code out of the nested helpers to the thread body, which converts it
        /// with SetFailure. The first constructor is for plain failures and the second for kicks.
        /// </summary>
        private class FailureException : Exception
        {
            public HandshakeResultCode Code;
            public KickReason? KickReason;
            public Dictionary<string, string> KickDetail;

            public FailureException(HandshakeResultCode code)
            {
                this.Code = code;
                this.KickReason = null;
            }
            public FailureException(KickReason kreason, Dictionary<string, string> kickDetail)
            {
                this.Code = HandshakeResultCode.KickedByServer;
                this.KickReason = kreason;
                this.KickDetail = kickDetail;
            }
        }

        /// <summary>
        /// Static, so every instance shares it for the endpoint choice in ParseEndpoint.
        /// </summary>
        private static Random rng = new Random();
    }
}
