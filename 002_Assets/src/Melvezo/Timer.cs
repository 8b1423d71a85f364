/*
 * Stopwatch on TimeEx.RealtimeSinceStartup. The static helpers all share one Instance, so
 * overlapping measurements reset each other.
 */
using System;
using UnityEngine;

namespace Melvezo
{
    public class Timer
    {
        public static Timer Instance = new Timer();

        public float BaseTime;

        public Timer()
        {
            Reset();
        }

        public float Elapsed => TimeEx.RealtimeSinceStartup - BaseTime;

        public void Reset()
        {
            BaseTime = TimeEx.RealtimeSinceStartup;
        }

        /// <summary>
        /// Local time as hours:minutes:seconds:milliseconds, for example 09:05:03:0042, with the
        /// milliseconds padded to four digits.
        /// </summary>
        public static string NowString()
        {
            DateTime now = DateTime.Now;
            return string.Format("{0:D2}:{1:D2}:{2:D2}:{3:D4}", now.Hour, now.Minute, now.Second, now.Millisecond);
        }

        public static void BeginMeasure()
        {
            Instance.Reset();
        }

        public static float EndMeasure()
        {
            return Instance.Elapsed;
        }
    }
}
