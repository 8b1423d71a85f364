/*
 * Measures time since a base point on a chosen Clock, with an optional start delay, and reports
 * progress through a fixed interval. Create sets the values and calls Reset. Because this is a
 * struct, every copy keeps its own BaseTime.
 */
using UnityEngine;

namespace Melvezo
{
    public struct TimeTracker
    {
        public Clock Clock;

        public float CurrentTime => Clock.GetTime();

        public float BaseTime;

        /// <summary>
        /// Example: BaseTime 10, StartDelay 2 and Interval 4 with the clock at 13 give 1, so
        /// IntervalRate is 0.25 and InverseIntervalRate01 is 0.75. Before 12 it stays 0, and
        /// IsStarted is false.
        /// </summary>
        public float ElapsedTime
        {
            get
            {
                return Mathf.Max(Clock.GetTime() - BaseTime - StartDelay, 0.0f);
            }
        }

        public float Interval;

        public float IntervalRate => ElapsedTime / Interval;

        public float IntervalRate01 => Mathf.Clamp01(IntervalRate);

        public float InverseIntervalRate01 => 1.0f - Mathf.Clamp01(ElapsedTime / Interval);

        public bool IsIntervalOver => (ElapsedTime >= Interval);

        public bool IsStarted => (ElapsedTime > 0.0f);

        public float StartDelay;

        /// <summary>
        /// Reading this changes state: once an interval has passed, BaseTime moves forward one
        /// Interval, which keeps the phase. With the numbers above, a read at 16 returns true and
        /// moves BaseTime to 14, so a read at 17 gives ElapsedTime 1. If several intervals have
        /// passed, each read catches up by one.
        /// </summary>
        public bool IsPeriodOver
        {
            get
            {
                bool result = (ElapsedTime >= Interval);
                if (result)
                {
                    BaseTime += Interval;
                }

                return result;
            }
        }

        public static TimeTracker Create(ClockType clockType = ClockType.UnityFrameTime)
        {
            TimeTracker tracker = default(TimeTracker);
            tracker.Clock      = new Clock(clockType);
            tracker.StartDelay = 0.0f;
            tracker.Interval   = 1.0f;
            tracker.Reset();

            return tracker;
        }

        public static TimeTracker Create(float interval, ClockType clockType = ClockType.UnityFrameTime)
        {
            TimeTracker tracker = default(TimeTracker);
            tracker.Clock      = new Clock(clockType);
            tracker.StartDelay = 0.0f;
            tracker.Interval   = interval;
            tracker.Reset();

            return tracker;
        }

        public static TimeTracker Create(float startDelay, float interval, ClockType clockType = ClockType.UnityFrameTime)
        {
            TimeTracker tracker = default(TimeTracker);
            tracker.Clock      = new Clock(clockType);
            tracker.StartDelay = startDelay;
            tracker.Interval   = interval;
            tracker.Reset();

            return tracker;
        }

        public void Reset()
        {
            BaseTime = Clock.GetTime();
        }

        public void Reset(float interval)
        {
            BaseTime         = Clock.GetTime();
            this.Interval   = interval;
        }

        public void Reset(float startDelay, float interval)
        {
            BaseTime       = Clock.GetTime();
            this.StartDelay   = startDelay;
            this.Interval   = interval;
        }
    }
}
