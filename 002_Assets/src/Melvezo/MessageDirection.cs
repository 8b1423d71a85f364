/*
 * Directions stored as bit flags.
 */
using System;


namespace Melvezo
{
    /// <summary>
    /// Both is ToClient combined with ToServer, giving 3, while S2C and C2S are aliases for the
    /// single bits 1 and 2.
    /// </summary>
    [Flags]
    public enum MessageDirection
    {
        None        = 0,
        ToClient    = 1 << 0,
        ToServer    = 1 << 1,
        Both        = ToClient | ToServer,
        S2C         = ToClient,
        C2S         = ToServer,
    }

    /// <summary>
    /// Request and Reply are bits 1 and 2, and Both combines them into 3.
    /// </summary>
    [Flags]
    public enum RequestDirection
    {
        Request     = 1 << 0,
        Reply       = 1 << 1,
        Both        = Request | Reply,
    }
}
