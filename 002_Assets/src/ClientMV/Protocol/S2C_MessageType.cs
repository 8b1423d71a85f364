/*
 * Server-to-client message kinds; Count equals 1, the number of real kinds.
 */
namespace ClientMV.Protocol
{
    public enum S2C_MessageType
    {
        InboxMsg,
        Count,
    }
}
