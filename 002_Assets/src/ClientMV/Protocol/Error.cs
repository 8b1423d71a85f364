/*
 * Declares connection failures and the callback that reports one with an integer code; values
 * start at 1, so zero names no error.
 */
using Silvervine.Protocol;
using Silvervine.Protocol.Specialized;

namespace ClientMV.Protocol
{
    public enum ConnectionError
    {
        HandshakeFailed = 1,
        KickedByServer = 2,
        SessionRepairFailed = 3,
    }

    public delegate void ErrorNotifier(ConnectionError error, int code);
}
