/*
 * Six platform kinds, with Windows at zero and Etc last at five.
 */
namespace Melvezo
{
    public enum PlatformKind
    {
        Windows,
        OSX,
        Android,
        IOS,
        WebGL,
        Etc,
    }
}
