/*
 * Reads the current time in seconds from one of several sources chosen by ClockType; a Clock value
 * only remembers which source to use.
 */
using System;

namespace Melvezo
{
    public struct Clock
    {
        /// <summary>
        /// Set once when the type is first initialized; DateTime readings and unknown ClockType
        /// values count seconds from it.
        /// </summary>
        private static DateTime baseTime = DateTime.Now;

        public ClockType Type;

        public Clock(ClockType type = ClockType.UnityFrameTime)
        {
            Type = type;
        }

        public float GetTime() => Time(Type);

        public static float Time(ClockType type)
        {
            switch (type)
            {
                case ClockType.UnityRealtime:
                    return TimeEx.RealtimeSinceStartup;

                case ClockType.UnityFrameTime:
                    return UnityEngine.Time.time;

                case ClockType.UnityFixedFrameTime:
                    return UnityEngine.Time.fixedTime;

                default:
                case ClockType.DateTime:
                    return (float)(DateTime.Now - baseTime).TotalSeconds;
            }
        }
    }
}
