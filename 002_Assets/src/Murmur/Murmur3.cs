/*
 * Algorithm preference: Auto at zero, or X64 or X86.
 */
namespace Murmur
{
    public enum AlgorithmPreference
    {
        Auto,

        X64,

        X86,
    }
}
