/*
 * Clock sources valued 0 to 3; Default is an alias of UnityFrameTime, value 1.
 */
using System;

namespace Melvezo
{
    public enum ClockType
    {
        UnityRealtime  = 0,
        UnityFrameTime = 1,
        UnityFixedFrameTime = 2,
        DateTime       = 3,

        Default = UnityFrameTime,
    }
}
