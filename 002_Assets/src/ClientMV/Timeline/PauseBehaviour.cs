/*
 * Pauses the timeline through its helper, either as soon as the clip is processed or after the
 * clip's duration, and does so once per activation.
 */
namespace ClientMV.Timeline
{
    using Melvezo;
    using IxmeZa;
    using System;
    using UnityEngine;
    using UnityEngine.Playables;

    [Serializable]
    public class PauseBehaviour : TimelineScriptObject
    {
        public enum PauseTimingEnum
        {
            /// <summary>
            /// Pause on the first processed frame of the clip.
            /// </summary>
            OnStart = 0,
            /// <summary>
            /// Pause once the clip's duration has passed.
            /// </summary>
            OnEnd = 1,
        }

        public PauseTimingEnum PauseTiming;

        public override void ProcessFrame(Playable playable, FrameData info, object playerData)
        {
            if (Active && Director != null)
            {
                switch (this.PauseTiming)
                {
                    case PauseTimingEnum.OnStart:
                        this.Helper.Pause();
                        break;
                    case PauseTimingEnum.OnEnd:
                        // Delay equals the clip length, so a 3 s clip pauses the helper 3 s after
                        // this frame.
                        DOVirtualEx.DelayedCallFix((float)playable.GetDuration(), this.Helper.Pause);
                        break;
                }

                // Cleared after one frame, so later frames of the clip never schedule a second
                // pause.
                Active = false;
            }
        }
    }
}
