/*
 * Frames messages for the TCP stream. A 4-byte header holds the payload length in its low 24 bits
 * and the message type in its top 8, and the payload follows. With weak encryption on, the payload
 * passes through Sio.StreamSalsa20Xor with the fixed KEY and NONCE in both directions.
 * EncodeMessage builds a frame, TryGetNextMessage cuts one frame from a BufferedTCPStream's
 * receive buffer, and DecodeMessage deserializes a payload into a message struct.
 */
using System;
using System.IO;

namespace DrasaBex
{
    internal static class MessageEncoding
    {
        private const int HEADER_SIZE = sizeof(uint);
        private const int MESSAGE_ID_SIZE = sizeof(uint);

        // 서버와 같은 키와 논스로 채워야 합니다.
        private readonly static byte[] KEY = new byte[32];
        private readonly static byte[] NONCE = new byte[8];

        /// <summary>
        /// Returns false without consuming anything until the whole frame is buffered. BitConverter
        /// reads the header in machine byte order, which on a little-endian machine matches what
        /// EncodeMessage writes. The bytes 2C 01 00 05 give 0x0500012C, that is length 300 and type
        /// 5.
        /// </summary>
        public static bool TryGetNextMessage(bool useWeakEncryption, BufferedTCPStream btcp, out MessageTypeSC msgType, out ArraySegment<byte> payload)
        {
            var buf = btcp.ReceiveBuffer;
            if (buf.Count >= HEADER_SIZE)
            {
                uint header = BitConverter.ToUInt32(buf.Array, buf.Offset);
                uint payloadLength = header & 0x00ffffff; // 뒤의 24비트
                if (buf.Count >= HEADER_SIZE + payloadLength)
                {
                    // 헤더를 읽어들임
                    msgType = (MessageTypeSC)((header >> 24) & 0xff); // 앞의 8비트
                    // Without encryption the payload points into the receive buffer; with it, into
                    // a new array.
                    payload = new ArraySegment<byte>(buf.Array, buf.Offset + HEADER_SIZE, (int)payloadLength);

                    // 퍼즐 풀기
                    if (useWeakEncryption)
                    {
                        byte[] destination = new byte[payload.Count];
                        Sio.StreamSalsa20Xor(destination, 0,
                            payload.Array, payload.Offset, payload.Count,
                            NONCE, 0, KEY, 0);
                        payload = new ArraySegment<byte>(destination);
                    }

                    // Equals the full frame size in both branches, since decryption keeps the
                    // length.
                    btcp.ConsumeReceiveBuffer(HEADER_SIZE + payload.Count);
                    return true;
                }
            }

            msgType = MessageTypeSC.BEGIN_;
            payload = default(ArraySegment<byte>);
            return false;
        }

        public static void DecodeMessage<T>(ArraySegment<byte> payload, ref T message) where T : struct, IDeserializable
        {
            using (var stream = new MemoryStream(payload.Array, payload.Offset, payload.Count))
            using (var reader = new BinaryReaderForCpp(stream))
            {
                message.Deserialize(reader);
            }
        }

        /// <summary>
        /// Writes a placeholder header, serializes, optionally encrypts the payload back into place
        /// through a temporary array, then fills in the header. The payload may be at most 0xFFFFFF
        /// bytes and the type must fit in one byte. The returned segment covers the first Position
        /// bytes of the stream's internal array, which may be longer.
        /// </summary>
        public static ArraySegment<byte> EncodeMessage<T>(bool useWeakEncryption, ref T message) where T : struct, ISerializable, IHasTypeId<MessageTypeCS>
        {
            using (var stream = new MemoryStream())
            using (var writer = new BinaryWriterForCpp(stream))
            {
                writer.WriteUInt32(0xffffffff); // Placeholder
                message.Serialize(writer);

                // Padding이 들어가지 않으므로, 버퍼를 더 뽑아내지 않고, 그냥 이 상태에서 쓰면 됨
                var buffer = stream.GetBuffer();
                uint payloadLength = (uint)stream.Position - HEADER_SIZE;
                if (payloadLength >= 0x01000000)
                {
                    throw new InvalidOperationException("메시지 사이즈가 너무 큽니다");
                }

                if (useWeakEncryption)
                {
                    // 퍼즐 만들기
                    byte[] destination = new byte[(int)payloadLength];
                    Sio.StreamSalsa20Xor(destination, 0,
                        buffer, HEADER_SIZE, (int)payloadLength,
                        NONCE, 0, KEY, 0);
                    // 평문 위에서 XOR 연산을 할 수 없으므로, 버퍼에 다시 올려놓습니다.
                    // destination이 length랑 딱 같은 길이이므로, destination을 덮어씌워버려요
                    Array.Copy(destination, 0L, buffer, HEADER_SIZE, payloadLength);
                }

                MessageTypeCS typeId = message.GetTypeId();
                if ((typeId & (MessageTypeCS)~0xff) != (MessageTypeCS)0)
                {
                    throw new InvalidOperationException("메시지 타입이 너무 큽니다");
                }

                // Length goes into bytes 0-2, low byte first, and the type into byte 3, the layout
                // TryGetNextMessage decodes.
                buffer[0] = (byte)(payloadLength & 0xff);
                buffer[1] = (byte)((payloadLength >> 8) & 0xff);
                buffer[2] = (byte)((payloadLength >> 16) & 0xff);
                buffer[3] = (byte)typeId;
                return new ArraySegment<byte>(buffer, 0, (int)stream.Position);
            }
        }
    }
}
