/*
 * Reads values from a stream in BinaryReader's little-endian layout. Before most reads it checks
 * that enough bytes remain and throws BinaryReaderBufferUnderflowException instead of reading past
 * the end. Strings are prefixed by an unsigned 32-bit byte count.
 */
using System;
using System.IO;
using System.Text;

namespace DrasaBex
{
    /// <summary>
    /// Memory underflow in BinaryReaderForCpp
    /// </summary>
    class BinaryReaderBufferUnderflowException : Exception
    {
        public BinaryReaderBufferUnderflowException()
        {
        }
    }

    public class BinaryReaderForCpp : IDisposable
    {
        private BinaryReader reader;

        public BinaryReaderForCpp(Stream input)
        {
            reader = new BinaryReader(input);
        }

        public void Dispose()
        {
            if (reader != null)
            {
                // Setting reader to null makes a second Dispose do nothing.
                reader.Dispose();
                reader = null;
            }
        }

        public void CheckSize(uint size)
        {
            // Needs a BaseStream that supports Length and Position. The uint size is compared as a
            // long, so counts above int range still compare correctly.
            if (size > reader.BaseStream.Length - reader.BaseStream.Position)
            {
                throw new BinaryReaderBufferUnderflowException();
            }
        }

        public byte ReadByte()
        {
            CheckSize(1);
            return reader.ReadByte();
        }

        public bool ReadBool()
        {
            return reader.ReadByte() != 0;
        }

        public Int16 ReadInt16()
        {
            CheckSize(2);
            return reader.ReadInt16();
        }

        public UInt16 ReadUInt16()
        {
            CheckSize(2);
            return reader.ReadUInt16();
        }

        public Int32 ReadInt32()
        {
            CheckSize(4);
            return reader.ReadInt32();
        }

        public UInt32 ReadUInt32()
        {
            CheckSize(4);
            return reader.ReadUInt32();
        }

        public Int64 ReadInt64()
        {
            CheckSize(8);
            return reader.ReadInt64();
        }

        public UInt64 ReadUInt64()
        {
            CheckSize(8);
            return reader.ReadUInt64();
        }

        public float ReadFloat()
        {
            CheckSize(4);
            return reader.ReadSingle();
        }

        public double ReadDouble()
        {
            CheckSize(8);
            return reader.ReadDouble();
        }

        public int ReadSize()
        {
            var size = this.ReadUInt32();
            // The prefix is checked against the remaining bytes before the cast to int, e.g. a
            // prefix of 5 with 3 bytes left throws underflow instead of returning a short read.
            this.CheckSize(size);
            return (int)size;
        }

        public string ReadString()
        {
            int size = ReadSize();
            // size counts UTF-8 bytes, not characters, so two Hangul syllables take 6 bytes after
            // the prefix.
            byte[] utf8_bytes = reader.ReadBytes(size);
            return Encoding.UTF8.GetString(utf8_bytes);
        }

        public byte[] ReadRaw(int len)
        {
            // A negative len becomes a large uint, e.g. -1 becomes 4294967295, so CheckSize throws
            // underflow before ReadBytes would get a negative count.
            this.CheckSize((uint)len);
            return reader.ReadBytes(len);
        }
    }
}
