// Stands in for the Spine runtime (Spine.Animation, Timeline, EventTimeline): an animation, its length and its timelines.
using System.Collections.Generic;

namespace Spine
{
    public class Animation
    {
        public string Name { get; }
        public float Duration { get; set; }
        public List<Timeline> Timelines { get; } = new List<Timeline>();

        public Animation(string name, List<Timeline> timelines, float duration)
        {
            Name = name;
            if (timelines != null) Timelines.AddRange(timelines);
            Duration = duration;
        }
    }

    public interface Timeline
    {
    }

    // The events an animation fires, each at its time.
    public class EventTimeline : Timeline
    {
        public Event[] Events { get; }

        public EventTimeline(int frameCount)
        {
            Events = new Event[frameCount];
        }
    }
}
