/*
 * Wraps a BinaryWriter around a caller's stream and writes numbers in BinaryWriter's little-endian
 * layout. Bools are written as one byte, 0 or 1. Strings are written as a UInt32 byte count
 * followed by UTF-8 bytes with no terminator. Dispose flushes and disposes the writer, which also
 * closes the stream; after that every write fails because the writer is null.
 */
using System;
using System.IO;
using System.Text;

namespace DrasaBex
{
    /// <summary>
    /// The writing twin of BinaryReaderForCpp: little-endian values, sizes as UInt32, strings as size + UTF-8 bytes.
    /// </summary>
    public class BinaryWriterForCpp : IDisposable
    {
        private BinaryWriter writer;

        public BinaryWriterForCpp(Stream output)
        {
            writer = new BinaryWriter(output);
        }

        public void Dispose()
        {
            if (writer != null)
            {
                writer.Flush();
                writer.Dispose();
                writer = null;
            }
        }

        public void WriteByte(byte v) { writer.Write(v); }
        public void WriteBool(bool v) { writer.Write((byte)(v ? 1 : 0)); }
        public void WriteInt16(Int16 v) { writer.Write(v); }
        public void WriteUInt16(UInt16 v) { writer.Write(v); }
        public void WriteInt32(Int32 v) { writer.Write(v); }
        public void WriteUInt32(UInt32 v) { writer.Write(v); }
        public void WriteInt64(Int64 v) { writer.Write(v); }
        public void WriteUInt64(UInt64 v) { writer.Write(v); }
        public void WriteFloat(float v) { writer.Write(v); }
        public void WriteDouble(double v) { writer.Write(v); }

        public void WriteString(string v)
        {
            // A null string is written like an empty one, as a zero count only. "é" gives a count
            // of 2, then its two bytes.
            byte[] utf8_bytes = Encoding.UTF8.GetBytes(v ?? string.Empty);
            writer.Write((UInt32)utf8_bytes.Length);
            writer.Write(utf8_bytes);
        }

        public void WriteRaw(ArraySegment<byte> bytes)
        {
            // Writes only Count bytes starting at Offset, with no length prefix, so the reading
            // side must already know the size.
            writer.Write(bytes.Array, bytes.Offset, bytes.Count);
        }
    }
}
