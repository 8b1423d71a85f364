/*
 * Wraps a connected socket with a queue of outgoing byte segments and a receive buffer that can
 * grow. Send only queues a segment. DoSend pushes the whole queue in one gather send and keeps any
 * unsent remainder for the next call. DoReceive appends incoming bytes after those already
 * buffered, ReceiveBuffer exposes the range not yet consumed, and ConsumeReceiveBuffer moves past
 * the bytes the caller has parsed.
 */
using System;
using System.Collections.Generic;
using System.Net.Sockets;

namespace DrasaBex
{
    internal class BufferedTCPStream : IDisposable
    {
        public BufferedTCPStream(Socket soc)
        {
            this.soc = soc;
        }

        public void Dispose()
        {
            if (soc != null)
            {
                soc.Close();
                soc = null;
            }
        }

        public ArraySegment<byte> ReceiveBuffer
        {
            get
            {
                return new ArraySegment<byte>(recvBufferArray, recvBufferBegin, recvBufferEnd - recvBufferBegin);
            }
        }

        public void ConsumeReceiveBuffer(int size)
        {
            recvBufferBegin += size;
        }

        public void Send(ArraySegment<byte> data)
        {
            // Only the segment is queued, not a copy of its bytes, so that array range must stay
            // unchanged until DoSend has sent it.
            sendQueue.Add(data);
        }

        public SocketError DoSend()
        {
            if (sendQueue.Count == 0)
            {
                return SocketError.Success;
            }

            SocketError code;
            int numSent = soc.Send(sendQueue, SocketFlags.None, out code);

            if (code != SocketError.Success)
            {
                return code;
            }

            if (numSent <= 0)
            {
                return SocketError.Success;
            }

            lastSentAt = DateTime.Now;

            int nq = numSent;
            // Drops the segments that were fully sent and trims one that was partly sent. With
            // queued segments of 10 and 20 bytes and 15 bytes sent, the first is removed, nq drops
            // to 5, and the second keeps its last 15 bytes.
            while (nq > 0)
            {
                if (nq < sendQueue[0].Count)
                {
                    ArraySegment<byte> item = sendQueue[0];
                    sendQueue[0] = new ArraySegment<byte>(item.Array, item.Offset + nq, item.Count - nq);
                    nq = 0;
                }
                else
                {
                    nq -= sendQueue[0].Count;
                    sendQueue.RemoveAt(0);
                }
            }

            return SocketError.Success;
        }

        public SocketError DoReceive()
        {
            // Repeats while a receive filled the array to its end, since more data may still be
            // waiting.
            do
            {
                // Makes room when less than a quarter of the array is free at the end.
                if (recvBufferArray.Length - recvBufferEnd < recvBufferArray.Length / 4)
                {
                    ReallocReceiveBuffer();
                }

                int capacity = recvBufferArray.Length - recvBufferEnd;
                SocketError code;
                int numReceived = soc.Receive(recvBufferArray, recvBufferEnd, capacity, SocketFlags.None, out code);

                if (code != SocketError.Success)
                {
                    return code;
                }

                // A successful receive of zero bytes means the peer closed the connection.
                if (numReceived == 0)
                {
                    return SocketError.ConnectionReset;
                }

                recvBufferEnd += numReceived;
            } while (recvBufferEnd >= recvBufferArray.Length); 

            lastReceiveAt = DateTime.Now;

            return SocketError.Success;
        }

        private void ReallocReceiveBuffer()
        {
            int bufferedSize = recvBufferEnd - recvBufferBegin;

            // If the unread bytes take less than half the array, they are moved to the front;
            // otherwise the array doubles. With a 1024-byte array, 300 unread bytes are moved to
            // the front, while 600 unread bytes make it grow to 2048.
            if (bufferedSize < recvBufferArray.Length / 2)
            {
                if (bufferedSize > 0)
                {
                    Array.Copy(recvBufferArray, recvBufferBegin, recvBufferArray, 0, bufferedSize);
                }
            }
            else
            {
                byte[] newBuffer = new byte[recvBufferArray.Length * 2];
                Array.Copy(recvBufferArray, recvBufferBegin, newBuffer, 0, bufferedSize);
                recvBufferArray = newBuffer;
            }

            recvBufferBegin = 0;
            recvBufferEnd = bufferedSize;
        }

        private DateTime lastSentAt;
        private DateTime lastReceiveAt;

        private Socket soc;

        private List<ArraySegment<byte>> sendQueue = new List<ArraySegment<byte>>();

        private byte[] recvBufferArray = new byte[1024];
        private int recvBufferBegin;
        private int recvBufferEnd;
    }
}
