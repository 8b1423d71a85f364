// Stands in for the Unity engine: UnityEngine.Timeline.TimelineAsset, tracks of clips over time. Its playable switches each clip on
// while the timeline's time is inside it (OnBehaviourPlay), and off after (OnBehaviourPause), and feeds each track's mixer to its output.
using System.Collections.Generic;
using System.Linq;
using UnityEngine.Playables;

namespace UnityEngine.Timeline
{
	public class TimelineAsset : PlayableAsset
	{
		public enum MediaType
		{
			Animation,
			Audio,
			Texture,
			Video,
			Script,
			Hybrid,
			Group,
		}

		private readonly List<TrackAsset> rootTracks = new List<TrackAsset>();

		public IEnumerable<TrackAsset> GetRootTracks() => rootTracks.ToArray();

		// Every track but group tracks, depth first, in order.
		public IEnumerable<TrackAsset> GetOutputTracks() => Flatten(rootTracks).Where(t => !(t is GroupTrack));

		public int outputTrackCount => GetOutputTracks().Count();

		private static IEnumerable<TrackAsset> Flatten(IEnumerable<TrackAsset> tracks)
		{
			foreach (TrackAsset track in tracks)
			{
				yield return track;
				foreach (TrackAsset child in Flatten(track.Children))
				{
					yield return child;
				}
			}
		}

		public override double duration
		{
			get
			{
				TrackAsset[] tracks = GetOutputTracks().ToArray();
				return tracks.Length == 0 ? 0.0 : tracks.Max(t => t.duration);
			}
		}

		public override IEnumerable<PlayableBinding> outputs => GetOutputTracks().SelectMany(t => t.outputs);

		public T CreateTrack<T>(TrackAsset parent, string name) where T : TrackAsset, new()
		{
			T track = CreateInstance<T>();
			track.name = name;
			track.timelineAsset = this;
			track.parent = parent;
			if (parent != null)
			{
				parent.Children.Add(track);
			}
			else
			{
				rootTracks.Add(track);
			}
			return track;
		}

		// One input per output track (its mixer); the tracks' order is the outputs' order.
		public override Playable CreatePlayable(PlayableGraph graph, GameObject go)
		{
			var clipPlayables = new List<KeyValuePair<TimelineClip, Playable>>();
			TrackAsset[] tracks = GetOutputTracks().ToArray();
			var behaviour = new TimelinePlayable(clipPlayables);
			ScriptPlayable<TimelinePlayable> root = ScriptPlayable<TimelinePlayable>.Create(graph, behaviour, tracks.Length);
			root.SetDuration(duration);
			for (int i = 0; i < tracks.Length; i++)
			{
				if (!tracks[i].muted)
				{
					Playable mixer = tracks[i].CreateMixerWithClips(graph, go, clipPlayables);
					graph.Connect(mixer, 0, root, i);
					root.SetInputWeight(i, 1f);
				}
			}
			return root;
		}
	}
}
