/*
 * Forwards each message with its LogLevel to IConnectionCallback.DebugLog; BackgroundHandshake
 * logs from its own thread, so DebugLog is also called off the main thread.
 */
namespace DrasaBex
{
    internal class Logger
    {
        IConnectionCallback callback;

        public Logger(IConnectionCallback callback)
        {
            this.callback = callback;
        }

        public void Verbose(string s)
        {
            callback.DebugLog(LogLevel.Verbose, s);
        }

        public void Info(string s)
        {
            callback.DebugLog(LogLevel.Info, s);
        }

        public void Warning(string s)
        {
            callback.DebugLog(LogLevel.Warning, s);
        }
    }
}
