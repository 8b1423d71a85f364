/*
 * Channel contract: Send a Packet, receive through the settable Received callback, Close
 * gracefully by default, and run Update on the client while UpdateRequired is true.
 */
using System;


namespace Melvezo
{
    public interface IChannel
    {
        string Name { get; }

        bool IsConnected { get; }

        bool Send(Packet packet);

        Action<Packet> Received { get; set; }

        void Close(bool gracefully = true);

        #region =====Client=====
        bool UpdateRequired { get; }
        void Update();
        #endregion
    }
}
