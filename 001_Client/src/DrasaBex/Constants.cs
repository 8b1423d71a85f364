/*
 * Protocol version number that ThreadFunc puts into each login request.
 */
namespace DrasaBex
{
    internal class Constants
    {
        public const int ProtocolVersion = 0x20000001;
    }
}
