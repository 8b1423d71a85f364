/*
 * Remaps time so the span from slomoStartTime to slomoEndTime is stretched to last totalDuration.
 * Time before the span is unchanged, and time after it is shifted by the added length.
 */
using UnityEngine;

namespace ClientMV.Presentation
{
    internal class SlomoTimeCalculator
    {
        private float slomoStartTime;
        private float slomoEndTime;
        private float slomoDuration;

        public SlomoTimeCalculator(float slomoStartTime, float slomoEndTime, float totalDuration)
        {
            this.slomoStartTime = slomoStartTime;
            this.slomoEndTime = slomoEndTime;
            this.slomoDuration = totalDuration;
            this.Initialize();
        }

        public float SlomoTimeScale { get; private set; }
        public float SlomoStartTime { get; private set; }
        public float ScaledSlomoEndTime { get; private set; }

        private void Initialize()
        {
            var durationForInput = slomoEndTime - slomoStartTime;
            // A non-positive span or duration falls back to scale 1 and leaves the end time
            // unchanged.
            if (durationForInput > 0f && slomoDuration > 0f)
            {
                SlomoTimeScale = durationForInput / slomoDuration;
                SlomoStartTime = slomoStartTime;
                ScaledSlomoEndTime = slomoStartTime + slomoDuration;
            }
            else
            {
                SlomoTimeScale = 1.0f;
                SlomoStartTime = slomoStartTime;
                ScaledSlomoEndTime = slomoEndTime;
            }
        }

        /// <summary>
        /// Example: start 1, end 2 and total 4 give SlomoTimeScale 0.25. Input 1.5 maps to 1 + 0.5
        /// / 0.25 = 3, input 2 maps to 5, and input 3 maps to 1 + 4 + 1 = 6.
        /// </summary>
        public float Calculate(float time)
        {
            if (time <= slomoStartTime) { return time; }
            if (time >= slomoEndTime) { return slomoStartTime + slomoDuration + (time - slomoEndTime); }

            var l = time - slomoStartTime;

            return slomoStartTime + l / SlomoTimeScale;
        }
    }
}
