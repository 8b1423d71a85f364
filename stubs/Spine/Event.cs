// Stands in for the Spine runtime (Spine.Event, Spine.EventData): an event fired by an animation at a time.
namespace Spine
{
    public class EventData
    {
        public string Name { get; }

        public EventData(string name)
        {
            Name = name;
        }
    }

    public class Event
    {
        public EventData Data { get; }
        public float Time { get; }

        public Event(float time, EventData data)
        {
            Time = time;
            Data = data;
        }
    }
}
