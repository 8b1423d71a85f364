/*
 * Pairs a game message id with its already encoded frame, so Connection can resend the same bytes
 * until an Ack covers that id.
 */
using System;

namespace DrasaBex
{
    internal struct RetransmittableSendBuffer
    {
        public RetransmittableSendBuffer(uint messageId, ArraySegment<byte> encodedMessage) : this()
        {
            this.MessageId = messageId;
            this.EncodedMessage = encodedMessage;
        }

        public uint MessageId { get; private set; }
        public ArraySegment<byte> EncodedMessage { get; private set; }
    }
}
