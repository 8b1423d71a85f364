/*
 * A script track whose clips each dispatch one OnGraphStartMessage carrying the clip's EventName
 * on the first frame they are processed.
 */
using UnityEngine;
using UnityEngine.Playables;
using UnityEngine.Timeline;

namespace ClientMV.Timeline
{
	[TrackClipType(typeof(SendMessagePlayable))]
	[TrackColor(0.7f, 0.92f, 0.97f)]
	[TrackMediaType(TimelineAsset.MediaType.Script)]
	public class SendMessageTrack : TrackAsset
	{
	}
	
	[System.Serializable]
	public class SendMessageBehaviour : TimelineScriptObject
	{
		public string EventName;

		public override void ProcessFrame(Playable playable, FrameData info, object playerData)
		{
			// Initialize sets Active to true and the dispatch clears it, so each behaviour
			// instance sends at most once; an owner without a PlayableDirector sends nothing.
			if (!Active || !Director)
				return;

			new OnGraphStartMessage().Dispatch(EventName);
			Active = false;
		}
	}

	public class SendMessagePlayable : PlayableAsset, ITimelineClipAsset
	{
		public ClipCaps clipCaps => 0;

		public SendMessageBehaviour Behaviour = new SendMessageBehaviour();

		public override Playable CreatePlayable(PlayableGraph graph, GameObject go)
		{
			// Behaviour serves as the template, so the inspector's EventName reaches the instance
			// that gets initialized.
			var playable = ScriptPlayable<SendMessageBehaviour>.Create(graph, Behaviour);
			var behaviour = playable.GetBehaviour();
			behaviour.Initialize(go);
			return playable;
		}
	}
}
