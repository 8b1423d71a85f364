/*
 * Wraps one MemoryStream with a reader and a writer that share its position, plus a separate
 * 4-byte header buffer. After writing, the position has to be moved back before reading. Reset
 * empties the packet for reuse by the pool while keeping its capacity. Realloc closes the current
 * streams and wraps a given array instead.
 */
using System;
using UnityEngine;
using System.IO;

namespace Melvezo
{
public class Packet
{
	private const int DEFAULT_CAPACITY = 128;
	private const int HEADER_SIZE = sizeof(int);

	/// <summary>
	/// The header lives outside the stream, so it is not counted in Length or Data.
	/// </summary>
	private byte[] headerBuffer = new byte[HEADER_SIZE];	// sizeof int
	private int[] headerIntBuffer = new int[1];

	public Packet(int capacity = DEFAULT_CAPACITY)
	{
        // Expandable stream that starts with the given capacity and grows as data is written.
        Memory = new MemoryStream(capacity);
		Writer = new BinaryWriter(Memory);
        Reader = new BinaryReader(Memory);
    }

    public Packet(byte[] buffer)
    {
        // Wraps the array without copying it, so the stream cannot grow past buffer.Length.
        // Passing publiclyVisible as true lets Buffer's GetBuffer work.
        Memory = new MemoryStream(buffer, 0, buffer.Length, true, true);
        Writer = new BinaryWriter(Memory);
        Reader = new BinaryReader(Memory);
    }

    public MemoryStream Memory { get; private set; }
    public BinaryReader Reader { get; private set; }
    public BinaryWriter Writer { get; private set; }

    /// <summary>
    /// Buffer returns the whole underlying array, including bytes past Length. Data copies only the
    /// first Length bytes.
    /// </summary>
    public byte[] Buffer => Memory.GetBuffer();
    public byte[] HeaderData => headerBuffer;
    public byte[] Data => Memory.ToArray();
    public long Length => Memory.Length;
    public long Capacity => Memory.Capacity;

    // manage
    public void Reset()
    {
        Flush();
        Writer.Seek(0, SeekOrigin.Begin);
        Memory.Seek(0, SeekOrigin.Begin);
        // Length becomes 0 but capacity is kept, which is what lets the pool reuse the packet.
        Memory.SetLength(0);
    }

    public void Realloc(byte[] buffer)
    {
        Flush();
        // The old reader, writer and stream are closed before the new array is wrapped, so earlier
        // references to them become unusable.
        Close();
        Dispose();
        
        Memory = new MemoryStream(buffer, 0, buffer.Length, true, true);
		Writer = new BinaryWriter(Memory);
        Reader = new BinaryReader(Memory);
    }

    public void Flush()
    {
        Writer.Flush();
        Memory.Flush();
    }

    public void Close()
    {
        Reader.Close();
        Writer.Close();
        Memory.Close();
    }

    public void SetHeader(int value)
    {
        headerIntBuffer[0] = value;
        // Copies the int's bytes in the platform's native byte order.
        System.Buffer.BlockCopy(headerIntBuffer, 0, headerBuffer, 0, HEADER_SIZE);
    }
    
    public void SetLength(int length)
    {
        // On a stream that wraps a fixed array, a length beyond that array's size cannot be set.
        Memory.SetLength(length);
    }

    // helpers
    private void Dispose()
    {
        Reader.Dispose();
        Writer.Dispose();
        Memory.Dispose();
    }
}
}
