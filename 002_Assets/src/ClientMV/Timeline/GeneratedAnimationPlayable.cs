/*
 * Shake clip base asset with no clip capabilities; its own CreatePlayable returns a default
 * Playable instead of building a behaviour in the graph.
 */
namespace ClientMV.Timeline
{
    using UnityEngine;
    using UnityEngine.Playables;
    using UnityEngine.Timeline;

    public class GeneratedAnimationPlayable : PlayableAsset, ITimelineClipAsset
    {
        public ClipCaps clipCaps
        {
            get { return ClipCaps.None; }
        }

        public override Playable CreatePlayable(PlayableGraph graph, GameObject owner)
        {
            return new Playable();
        }
    }
}
