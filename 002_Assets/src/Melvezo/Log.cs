/*
 * Four log levels, with Info lowest at zero, and two log sources.
 */
namespace Melvezo
{
    public enum LogLevel
    {
        Info,
        Warning,
        Error,
        Critical,
    }

    public enum LogSource
    {
        Unity,
        DebugSystem,
    }
}
