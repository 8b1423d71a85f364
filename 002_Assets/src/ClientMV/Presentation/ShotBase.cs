/*
 * Builds a presentation shot as a running duration plus a time-keyed list of messages. Sub-shots
 * are built and their message times shifted: Append places them at the current end and extends
 * duration, while Merge places them at a given time and only returns where they end.
 */
using DG.Tweening;
using Melvezo;
using UnityEngine;

namespace ClientMV.Presentation
{
    /// 연출 베이스
    public abstract  class PresentationShotBase : IPresentationShot
    {
        protected float duration;
        protected readonly TimelineList<PresentationMessageBase> messages;
        
        
        public float? OverrideDuration { get; set; }
        public float AdditionalDelay { get; set; }
        
        public string ShotGroupName { get; set; }
        public ShotGroupType ShotGroupType { get; set; }

        public float Duration
        {
            get { return duration; }
        }
        
        protected PresentationShotBase()
        {
            duration = 0;
            messages = new TimelineList<PresentationMessageBase>();
            ShotGroupName = string.Empty;
            ShotGroupType = ShotGroupType.None;
        }

        /// <summary>
        /// AdditionalDelay lengthens the reported length without changing duration.
        /// </summary>
        public virtual float Build()
        {
            return duration + AdditionalDelay;
        }

        public TimelineList<PresentationMessageBase> GetMessages()
        {
            return messages;
        }

        /// <summary>
        /// Build runs before GetMessages, so any messages a Build override adds are copied too.
        /// With duration 2, a shot that builds to 3 with a message at 0.5 puts that message at 2.5
        /// and makes duration 5.
        /// </summary>
        protected void Append<T>(T shot) where T : IPresentationShot
        {
            var startTime = duration;
            duration += shot.Build();
            var sm = shot.GetMessages();
            foreach (var message in sm)
            {
                messages.Add(message.Key + startTime, message.Value);
            }
        }

        protected float Merge(PresentationShotBase shot, float startTime)
        {
            var subDuration = shot.Build();
            foreach (var message in shot.GetMessages())
            {
                messages.Add(startTime + message.Key, message.Value);
            }

            // duration itself is unchanged; callers can chain the returned end time.
            return startTime + subDuration;
        }

        public void RemoveDuration()
        {
            duration = 0;
        }
    }
}
