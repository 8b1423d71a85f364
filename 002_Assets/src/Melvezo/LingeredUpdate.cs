/*
 * Runs an action once after a delay. Update(delta) drives it by summing the deltas the caller
 * passes, while Update() compares the chosen clock with the BaseTime taken at Reset; the two track
 * separate values. Executed keeps the action from firing again until a Reset.
 */
using System;

namespace Melvezo
{
    public class LingeredUpdate
    {
        public Action       Action;
        public float        Delay;
        public float        TimeElapsed;
        public float        BaseTime;
        public bool         Executed;
        public ClockType    ClockType     = ClockType.UnityFrameTime; 

        public LingeredUpdate()
        {

        }

        public LingeredUpdate(Action action, float delay, ClockType clockType = ClockType.UnityFrameTime)
        {
            Reset(action, delay, clockType);
        }

        public void Reset(Action action, float delay, ClockType clockType = ClockType.UnityFrameTime)
        {
            Action         = action;
            Delay          = delay;
            TimeElapsed    = 0.0f;
            this.ClockType = clockType;

            BaseTime = Clock.Time(clockType);
            Executed = false;
        }

        /// <summary>
        /// Restarts the countdown, keeping the current Action and ClockType.
        /// </summary>
        public void Reset(float delay)
        {
            Delay       = delay;
            TimeElapsed = 0.0f;

            BaseTime = Clock.Time(ClockType);
            Executed = false;
        }

        public void Update(float delta)
        {
            if (Executed)
            {
                return;
            }

            // Example: with Delay 0.5, three calls with 0.2 fire on the third call, at 0.6.
            TimeElapsed += delta;
            if (TimeElapsed >= Delay)
            {
                Action.Invoke();
                Executed = true;
            }
        }

        public void Update()
        {
            if (Executed)
            {
                return;
            }

            float now = Clock.Time(ClockType);
            if (now - BaseTime >= Delay)
            {
                Action.Invoke();
                Executed = true;
            }
        }
    }
}
