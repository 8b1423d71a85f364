/*
 * Encrypts or decrypts a byte range with the Salsa20/20 stream cipher, using a 32-byte key and an
 * 8-byte nonce, and the same call undoes itself because the keystream is XORed in.
 * StreamSalsa20Xor builds the 16-word state once and then, for each 64-byte block, runs Core to
 * get a keystream block. It serialises that block little-endian with WriteUInt32 and XORs it into
 * the output. It then advances the 64-bit block counter held in state words 8 and 9.
 */
using System;

namespace DrasaBex
{
    // NaCl의 crypto_stream_salsa20_xor 입니다. (Salsa20/20, 32바이트 키, 8바이트 논스)
    // MessageEncoding이 서버와 같은 키와 논스로 페이로드를 XOR 합니다.
    internal static class Sio
    {
        private const int BLOCK_SIZE = 64;

        // "expand 32-byte k"
        private const uint SIGMA0 = 0x61707865;
        private const uint SIGMA1 = 0x3320646e;
        private const uint SIGMA2 = 0x79622d32;
        private const uint SIGMA3 = 0x6b206574;

        /// <summary>
        /// Reads 32 bytes of k from kOffset and 8 bytes of n from nOffset, then writes mLength
        /// bytes to c from cOffset. c and m may be the same buffer at the same offset, because each
        /// byte is read before it is written. An mLength of zero or less leaves c untouched.
        /// </summary>
        public static void StreamSalsa20Xor(byte[] c, int cOffset, byte[] m, int mOffset, int mLength, byte[] n, int nOffset, byte[] k, int kOffset)
        {
            // Key words sit at 1..4 and 11..14, nonce words at 6..7, and the constants on the
            // diagonal (0, 5, 10, 15).
            uint[] input = new uint[16];
            input[0] = SIGMA0;
            input[1] = ReadUInt32(k, kOffset + 0);
            input[2] = ReadUInt32(k, kOffset + 4);
            input[3] = ReadUInt32(k, kOffset + 8);
            input[4] = ReadUInt32(k, kOffset + 12);
            input[5] = SIGMA1;
            input[6] = ReadUInt32(n, nOffset + 0);
            input[7] = ReadUInt32(n, nOffset + 4);
            input[8] = 0; // 블록 카운터 (64비트)
            input[9] = 0;
            input[10] = SIGMA2;
            input[11] = ReadUInt32(k, kOffset + 16);
            input[12] = ReadUInt32(k, kOffset + 20);
            input[13] = ReadUInt32(k, kOffset + 24);
            input[14] = ReadUInt32(k, kOffset + 28);
            input[15] = SIGMA3;

            // Scratch buffers are reused across blocks, so each block allocates nothing.
            uint[] x = new uint[16];
            byte[] block = new byte[BLOCK_SIZE];
            for (int done = 0; done < mLength; done += BLOCK_SIZE)
            {
                // Core reads input and leaves the keystream block in x, so input keeps its counter
                // for the next block.
                Core(input, x);
                for (int i = 0; i < 16; ++i)
                {
                    WriteUInt32(block, i * 4, x[i]);
                }

                // Only the final block can be partial. For mLength 100 the first pass uses 64
                // bytes and the second uses min(64, 36) = 36.
                int count = Math.Min(BLOCK_SIZE, mLength - done);
                for (int i = 0; i < count; ++i)
                {
                    c[cOffset + done + i] = (byte)(m[mOffset + done + i] ^ block[i]);
                }

                // Increments the low counter word and carries into the high word when it wraps
                // from 0xFFFFFFFF to 0, so block numbers stay unique past 2^32 blocks.
                if (++input[8] == 0)
                {
                    ++input[9];
                }
            }
        }

        // 20라운드 (10번의 column round + row round) 후 입력을 더합니다.
        private static void Core(uint[] input, uint[] x)
        {
            // Works on a copy so that the original input can be added back after the rounds.
            Array.Copy(input, x, 16);
            for (int i = 0; i < 10; ++i)
            {
                // Column round: each call mixes one column, starting from its diagonal word.
                QuarterRound(x, 0, 4, 8, 12);
                QuarterRound(x, 5, 9, 13, 1);
                QuarterRound(x, 10, 14, 2, 6);
                QuarterRound(x, 15, 3, 7, 11);

                // Row round: the same mixing applied along each row.
                QuarterRound(x, 0, 1, 2, 3);
                QuarterRound(x, 5, 6, 7, 4);
                QuarterRound(x, 10, 11, 8, 9);
                QuarterRound(x, 15, 12, 13, 14);
            }
            // The final addition of the input makes the output one-way, so the rounds cannot
            // simply be run backwards to recover the key.
            for (int i = 0; i < 16; ++i)
            {
                x[i] += input[i];
            }
        }

        private static void QuarterRound(uint[] x, int a, int b, int c, int d)
        {
            // Each step adds two words, rotates the sum, and XORs it into a third word. The order
            // b, c, d, a matters because each step uses the word just updated.
            x[b] ^= RotateLeft(x[a] + x[d], 7);
            x[c] ^= RotateLeft(x[b] + x[a], 9);
            x[d] ^= RotateLeft(x[c] + x[b], 13);
            x[a] ^= RotateLeft(x[d] + x[c], 18);
        }

        private static uint RotateLeft(uint v, int bits)
        {
            return (v << bits) | (v >> (32 - bits));
        }

        private static uint ReadUInt32(byte[] b, int offset)
        {
            // Little-endian. The int that results can be negative when the top byte is 0x80 or
            // above, but the cast to uint keeps the bit pattern.
            return (uint)(b[offset] | (b[offset + 1] << 8) | (b[offset + 2] << 16) | (b[offset + 3] << 24));
        }

        private static void WriteUInt32(byte[] b, int offset, uint v)
        {
            b[offset] = (byte)v;
            b[offset + 1] = (byte)(v >> 8);
            b[offset + 2] = (byte)(v >> 16);
            b[offset + 3] = (byte)(v >> 24);
        }
    }
}
