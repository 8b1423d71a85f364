/*
 * Timeline clip asset for ActionTrack that builds an ActionBehaviour playable from its serialized
 * Behaviour template.
 */
namespace ClientMV.Timeline
{
    using UnityEngine;
    using UnityEngine.Playables;
    using UnityEngine.Timeline;

    public class ActionPlayable : PlayableAsset, ITimelineClipAsset
    {
        public ActionBehaviour Behaviour = new ActionBehaviour();

        public ClipCaps clipCaps
        {
            get { return ClipCaps.None; }
        }

        public override Playable CreatePlayable(PlayableGraph graph, GameObject go)
        {
            // Create copies the template's field values, such as ActionName, into the new
            // behaviour; Initialize then hands it the owning GameObject.
            var playable = ScriptPlayable<ActionBehaviour>.Create(graph, Behaviour);
            var playBehaviour = playable.GetBehaviour();
            playBehaviour.Initialize(go);
            return playable;
        }
    }
}
