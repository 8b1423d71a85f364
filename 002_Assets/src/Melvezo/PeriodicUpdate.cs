/*
 * Repeats an action every Period. Update(delta) drives it with deltas the caller supplies, and
 * Update() drives it from the chosen clock.
 */
using System;

namespace Melvezo
{
    public class PeriodicUpdate
    {
        public Action       Action;
        public float        Period;
        public float        TimeElapsed;
        public float        BaseTime;
        public ClockType    ClockType     = ClockType.UnityFrameTime; 

        public PeriodicUpdate()
        {
        }

        public PeriodicUpdate(Action action, float period, ClockType clockType = ClockType.UnityFrameTime)
        {
            Reset(action, period, clockType);
        }

        public void Reset(Action action, float period, ClockType clockType = ClockType.UnityFrameTime)
        {
            Action        = action;
            Period        = period;
            TimeElapsed   = 0.0f;
            this.ClockType = clockType;
            
            BaseTime    = Clock.Time(clockType);
        }

        public void Update(float delta)
        {
            TimeElapsed += delta;

            if (TimeElapsed >= Period)
            {
                // Subtracting keeps the overshoot, but each call fires at most once: Period 1 with
                // a delta of 2.5 fires once and leaves 1.5, so the next call fires again.
                TimeElapsed -= Period;
                Action.Invoke();
            }
        }

        public void Update()
        {
            float now = Clock.Time(ClockType);
            if (now - BaseTime >= Period)
            {
                // Restarting from now drops any overshoot, so later periods drift by that amount.
                BaseTime = now;
                Action.Invoke();
            }
        }
    }
}
