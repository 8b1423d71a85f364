// Stands in for the Spine runtime (Spine.AnimationState, Spine.TrackEntry): the playing animations and the events
// callers subscribe to (Complete, Event).
namespace Spine
{
    public class TrackEntry
    {
        public Animation Animation { get; internal set; }
    }

    public class AnimationState
    {
        public delegate void TrackEntryDelegate(TrackEntry trackEntry);
        public delegate void TrackEntryEventDelegate(TrackEntry trackEntry, Event e);

        public event TrackEntryDelegate Complete;
        public event TrackEntryEventDelegate Event;
    }
}
