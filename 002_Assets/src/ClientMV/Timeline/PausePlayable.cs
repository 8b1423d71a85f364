/*
 * Timeline clip asset for PauseTrack that builds a PauseBehaviour playable from its serialized
 * Behaviour template.
 */
namespace ClientMV.Timeline
{
    using UnityEngine;
    using UnityEngine.Playables;
    using UnityEngine.Timeline;

    public class PausePlayable : PlayableAsset, ITimelineClipAsset
    {
        public PauseBehaviour Behaviour = new PauseBehaviour();

        public ClipCaps clipCaps
        {
            get { return ClipCaps.None; }
        }

        public override Playable CreatePlayable(PlayableGraph graph, GameObject go)
        {
            // The template's PauseTiming is copied into the new behaviour, which Initialize then
            // binds to the owning GameObject.
            var playable = ScriptPlayable<PauseBehaviour>.Create(graph, Behaviour);
            var playBehaviour = playable.GetBehaviour();
            playBehaviour.Initialize(go);
            return playable;
        }
    }
}
