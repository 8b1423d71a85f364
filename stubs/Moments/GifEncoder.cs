// Stands in for Moments (Moments.Encoder.GifEncoder): writes frames into an animated GIF89a file. Colours go to a
// fixed 256-colour palette (3 bits red, 3 green, 2 blue) and pixels are LZW-compressed as the GIF format asks.
using System;
using System.Collections.Generic;
using System.IO;
using UnityEngine;

namespace Moments.Encoder
{
    public class GifEncoder
    {
        int width;
        int height;
        int repeat = -1;
        int quality = 10;
        int delay;
        bool sizeSet;
        FileStream stream;

        // -1: play once; 0: loop for ever; n: loop n times.
        public void SetRepeat(int iter)
        {
            repeat = iter;
        }

        // Kept for the caller; the fixed palette needs no sampling.
        public void SetQuality(int quality)
        {
            this.quality = quality < 1 ? 1 : quality;
        }

        public void SetFrameRate(float fps)
        {
            if (fps > 0f) delay = (int)Math.Round(100f / fps);
        }

        // The next frame gives the picture size.
        public void ResetSize()
        {
            sizeSet = false;
        }

        public void Start(string file)
        {
            stream = new FileStream(file, FileMode.Create, FileAccess.Write, FileShare.None);
            Write("GIF89a");
        }

        public void AddFrame(GifFrame frame)
        {
            if (stream == null || frame == null || frame.Data == null) return;
            if (!sizeSet)
            {
                width = frame.Width;
                height = frame.Height;
                sizeSet = true;
                WriteScreenDescriptor();
                if (repeat >= 0) WriteLoopExtension();
            }
            var indices = Indices(frame);
            // graphic control: no transparency, the frame delay in hundredths of a second
            stream.WriteByte(0x21); stream.WriteByte(0xF9); stream.WriteByte(4); stream.WriteByte(0);
            WriteShort(delay); stream.WriteByte(0); stream.WriteByte(0);
            // image descriptor with a 256-entry local colour table
            stream.WriteByte(0x2C); WriteShort(0); WriteShort(0); WriteShort(width); WriteShort(height); stream.WriteByte(0x87);
            // Every frame carries the same fixed table as a local colour table. The public encoder
            // writes its first frame's quantized palette as the global table and gives later
            // frames local tables of their own.
            WritePalette();
            stream.WriteByte(8);
            WriteBlocks(Lzw(indices));
            stream.WriteByte(0);
        }

        public void Finish()
        {
            if (stream == null) return;
            stream.WriteByte(0x3B);
            stream.Flush();
            stream.Dispose();
            stream = null;
        }

        byte[] Indices(GifFrame frame)
        {
            var indices = new byte[width * height];
            for (int y = 0; y < height; y++)
            {
                int sourceRow = (frame.Height - 1 - y) * frame.Width; // Unity rows go bottom up, GIF rows top down
                for (int x = 0; x < width; x++)
                {
                    int source = sourceRow + x;
                    if (x >= frame.Width || y >= frame.Height || source < 0 || source >= frame.Data.Length) continue;
                    Color32 c = frame.Data[source];
                    // Each colour keeps only its top 3 red, 3 green and 2 blue bits, so (255, 128,
                    // 64) gives 0xE0 | 0x10 | 0x01 = 0xF1 without any search. The public Moments
                    // encoder instead builds a palette for each frame with NeuQuant quantization,
                    // where quality sets the sampling step.
                    indices[y * width + x] = (byte)((c.r & 0xE0) | ((c.g & 0xE0) >> 3) | (c.b >> 6));
                }
            }
            return indices;
        }

        void WriteScreenDescriptor()
        {
            WriteShort(width);
            WriteShort(height);
            stream.WriteByte(0x70); // no global colour table, 8-bit colour resolution
            stream.WriteByte(0);
            stream.WriteByte(0);
        }

        void WriteLoopExtension()
        {
            stream.WriteByte(0x21); stream.WriteByte(0xFF); stream.WriteByte(11);
            Write("NETSCAPE2.0");
            stream.WriteByte(3); stream.WriteByte(1); WriteShort(repeat); stream.WriteByte(0);
        }

        void WritePalette()
        {
            for (int i = 0; i < 256; i++)
            {
                stream.WriteByte((byte)(((i >> 5) & 7) * 255 / 7));
                stream.WriteByte((byte)(((i >> 2) & 7) * 255 / 7));
                stream.WriteByte((byte)((i & 3) * 255 / 3));
            }
        }

        void WriteBlocks(List<byte> data)
        {
            for (int at = 0; at < data.Count; at += 255)
            {
                int count = Math.Min(255, data.Count - at);
                stream.WriteByte((byte)count);
                for (int i = 0; i < count; i++) stream.WriteByte(data[at + i]);
            }
        }

        // Variable-width LZW over 8-bit indices: codes start at 9 bits, grow to 12, then a clear code starts again.
        static List<byte> Lzw(byte[] pixels)
        {
            const int Clear = 256, End = 257, MaxCodes = 4096;
            var output = new List<byte>();
            var table = new Dictionary<int, int>();
            int codeSize = 9, maxCode = 511, next = End + 1;
            int bits = 0, bitCount = 0;

            void Emit(int code, bool clearing)
            {
                bits |= code << bitCount;
                bitCount += codeSize;
                while (bitCount >= 8)
                {
                    output.Add((byte)bits);
                    bits >>= 8;
                    bitCount -= 8;
                }
                if (clearing)
                {
                    codeSize = 9;
                    maxCode = 511;
                }
                else if (next > maxCode)
                {
                    codeSize++;
                    maxCode = codeSize == 12 ? MaxCodes : (1 << codeSize) - 1;
                }
            }

            Emit(Clear, true);
            if (pixels.Length > 0)
            {
                int prefix = pixels[0];
                for (int i = 1; i < pixels.Length; i++)
                {
                    int k = pixels[i];
                    int key = (prefix << 8) | k;
                    if (table.TryGetValue(key, out int code))
                    {
                        prefix = code;
                        continue;
                    }
                    Emit(prefix, false);
                    prefix = k;
                    if (next < MaxCodes) table[key] = next++;
                    else
                    {
                        table.Clear();
                        next = End + 1;
                        Emit(Clear, true);
                    }
                }
                Emit(prefix, false);
            }
            Emit(End, false);
            if (bitCount > 0) output.Add((byte)bits);
            return output;
        }

        void WriteShort(int value)
        {
            stream.WriteByte((byte)(value & 0xFF));
            stream.WriteByte((byte)((value >> 8) & 0xFF));
        }

        void Write(string text)
        {
            foreach (char c in text) stream.WriteByte((byte)c);
        }
    }
}
