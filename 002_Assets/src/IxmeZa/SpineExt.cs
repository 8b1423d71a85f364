/*
 * Extension helpers that read timing from a SkeletonGraphic's skeleton data: the full length of a
 * named animation, and the time of the first event with a given name inside that animation.
 */
using Spine.Unity;
using UnityEngine;

namespace IxmeZa
{
    internal static class SpineExt
    {
        public static float GetAnimationDuration(this SkeletonGraphic spine, string animationName)
        {
            return spine.SkeletonDataAsset.GetSkeletonData(true).FindAnimation(animationName).Duration;
        }

        public static float GetEventTime(this SkeletonGraphic spine, string animationName, string eventName)
        {
            Spine.Animation animation = spine.SkeletonDataAsset.GetSkeletonData(true).FindAnimation(animationName);
            
            foreach (var timeline in animation.Timelines)
            {
                if (timeline is Spine.EventTimeline)
                {
                    var evTimeline = timeline as Spine.EventTimeline;

                    foreach (var ev in evTimeline.Events)
                    {
                        if (ev.Data.Name == eventName)
                        {
                            // Timelines and events are scanned in order and the first matching
                            // name wins.
                            return ev.Time;
                        }
                    }
                }
            }

            // A missing event returns 0, the same value as an event placed at the very start of
            // the animation.
            return 0f;
        }
    }
}
