/*
 * A script track bound to a UI Graphic whose clips create SetPropertyBehaviour playables from each
 * clip's serialized Behaviour.
 */
using UnityEngine;
using UnityEngine.Playables;
using UnityEngine.Timeline;
using UnityEngine.UI;

namespace ClientMV.Timeline
{
	[TrackClipType(typeof(SetPropertyPlayable))]
	[TrackBindingType(typeof(Graphic))]
	[TrackColor(1, .2f, 1)]
	[TrackMediaType(TimelineAsset.MediaType.Script)]
	public class SetPropertyTrack : TrackAsset
	{
	}

	public class SetPropertyPlayable : PlayableAsset, ITimelineClipAsset
	{
		public ClipCaps clipCaps => 0;

		public SetPropertyBehaviour Behaviour = new SetPropertyBehaviour();

		public override Playable CreatePlayable(PlayableGraph graph, GameObject go)
		{
			// The behaviour is built from the Behaviour template, and no Initialize call is made
			// on it here.
			var playable = ScriptPlayable<SetPropertyBehaviour>.Create(graph, Behaviour);
			return playable;
		}
	}
}
