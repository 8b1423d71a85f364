// Stands in for xxHashSharp (xxHashSharp.xxHash): the 32-bit xxHash of a byte array, by K4os.Hash.xxHash.
using K4os.Hash.xxHash;

namespace xxHashSharp
{
    public class xxHash
    {
        public static uint CalculateHash(byte[] buf, int len = -1)
        {
            if (len < 0) len = buf.Length;
            return XXH32.DigestOf(buf, 0, len);
        }
    }
}
