/*
 * Writes one value of each kind through BinaryWriterForCpp into a memory stream, then reads the
 * bytes back with BinaryReaderForCpp in the same order and checks each one. The values include the
 * extremes of every integer width and a non-ASCII string. Reading one byte past the end must throw
 * an exception whose type name is BinaryReaderBufferUnderflowException.
 */
using System;
using System.IO;
using DrasaBex;
using Xunit;
using Assert = Xunit.Assert;

namespace Tests
{
	public class BinaryReaderForCppTest
	{
		[Fact]
		public void EachValueWrittenIsReadBack()
		{
			var stream = new MemoryStream();
			// The using block closes the writer before the stream's bytes are copied, so the copy
			// is taken only after all writes end.
			using (var w = new BinaryWriterForCpp(stream))
			{
				w.WriteByte(0xAB); w.WriteBool(true); w.WriteInt16(-2); w.WriteUInt16(65535);
				w.WriteInt32(int.MinValue); w.WriteUInt32(uint.MaxValue); w.WriteInt64(long.MinValue); w.WriteUInt64(ulong.MaxValue);
				w.WriteFloat(1.5f); w.WriteDouble(-0.25); w.WriteString("카드 MV");
				// Offset 1 and count 3 select only 1, 2, 3, so the leading 9 must not be written;
				// ReadRaw(3) confirms this.
				w.WriteRaw(new ArraySegment<byte>(new byte[] { 9, 1, 2, 3 }, 1, 3));
			}

			using var r = new BinaryReaderForCpp(new MemoryStream(stream.ToArray()));
			Assert.Equal(0xAB, r.ReadByte());
			Assert.True(r.ReadBool());
			Assert.Equal(-2, r.ReadInt16());
			Assert.Equal(65535, r.ReadUInt16());
			Assert.Equal(int.MinValue, r.ReadInt32());
			Assert.Equal(uint.MaxValue, r.ReadUInt32());
			Assert.Equal(long.MinValue, r.ReadInt64());
			Assert.Equal(ulong.MaxValue, r.ReadUInt64());
			Assert.Equal(1.5f, r.ReadFloat());
			Assert.Equal(-0.25, r.ReadDouble());
			Assert.Equal("카드 MV", r.ReadString());
			Assert.Equal(new byte[] { 1, 2, 3 }, r.ReadRaw(3));
			Assert.Equal("BinaryReaderBufferUnderflowException", Record.Exception(() => r.ReadByte()).GetType().Name);
		}
	}
}
