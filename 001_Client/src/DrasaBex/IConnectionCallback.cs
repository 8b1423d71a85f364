/*
 * Declares handshake result codes, log levels and IConnectionCallback, whose methods receive
 * handshake and session-repair outcomes, kicks with their reason and details, game logic payloads
 * from the server, and debug log messages.
 */
using System;
using System.Collections.Generic;

namespace DrasaBex
{
    public enum HandshakeResultCode
    {
        Success = 0,
        FailedToConnect,
        HandshakeTimeout,
        KickedByServer,
        Unknown,
    }

    public enum LogLevel
    {
        Verbose,
        Info,
        Warning,
    }

    public interface IConnectionCallback
    {
        void HandshakeSucceeded(Int64 sessionId);
        void HandshakeFailed(HandshakeResultCode code);
        void ReceivedGameLogicMessageFromServer(ArraySegment<byte> data);
        void KickedByServer(KickReason reason, Dictionary<string, string> detail);
        void SessionRepairStarted();
        void SessionRepairFailed(HandshakeResultCode code);
        void SessionRepairSucceeded(Int64 newSessionId);
        void DebugLog(LogLevel lv, string message);
    }
}
