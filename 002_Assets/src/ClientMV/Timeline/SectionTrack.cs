/*
 * Declares a grey script track whose clips make no playable. It also declares
 * TimelineScriptObject, a behaviour base that, once initialized with its owner GameObject, holds
 * that object's PlayableDirector, starts active and registers itself with a PlayableDirectorHelper
 * on the same object.
 */
using ClientMV.Presentation;
using Melvezo;
using UnityEngine;
using UnityEngine.Playables;
using UnityEngine.Timeline;

namespace ClientMV.Timeline
{
	[TrackClipType(typeof(SectionPlayable))]
	[TrackColor(.5f, .5f, .5f)]
	[TrackMediaType(TimelineAsset.MediaType.Script)]
	public class SectionTrack : TrackAsset
	{
	}

	public class SectionPlayable : PlayableAsset, ITimelineClipAsset
	{
		public ClipCaps clipCaps => 0;

		public override Playable CreatePlayable(PlayableGraph graph, GameObject go)
		{
			return default(Playable);
		}
	}

	public class TimelineScriptObject : PlayableBehaviour
	{
		public bool Active { get; set; }
		public PlayableDirector Director { get; set; }
		public PlayableDirectorHelper Helper { get; set; }

		public void Initialize(GameObject owner)
		{
			// GetOrAddComponent gives the owner a helper if it has none, so registration below has
			// a target.
			var helper = owner.GetOrAddComponent<PlayableDirectorHelper>();
			Director = owner.GetComponent<PlayableDirector>();
			Active = true;
			Helper = helper;

			helper.AddTimelineObject(this);
		}
	}
}
