/*
 * Thread kinds with fixed values; Unknown is 3, so the zero default is Main.
 */
namespace Melvezo
{
    public enum ThreadType
    {
        Main       = 0,
        ThreadPool = 1,
        Cord       = 2,
        Unknown    = 3,
    }
}
