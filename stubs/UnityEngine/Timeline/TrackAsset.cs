// Stands in for the Unity engine: UnityEngine.Timeline.TrackAsset, a track of a timeline: clips in time order and child tracks.
using System.Collections.Generic;
using System.Linq;
using UnityEngine.Playables;

namespace UnityEngine.Timeline
{
	public abstract class TrackAsset : PlayableAsset
	{
		internal readonly List<TimelineClip> Clips = new List<TimelineClip>();
		internal readonly List<TrackAsset> Children = new List<TrackAsset>();

		public bool muted { get; set; }

		public TimelineAsset timelineAsset { get; internal set; }

		public TrackAsset parent { get; internal set; }

		public override double duration => Clips.Count == 0 ? 0.0 : Clips.Max(c => c.end);

		public override IEnumerable<PlayableBinding> outputs
		{
			get { yield return new PlayableBinding(this, name); }
		}

		public IEnumerable<TimelineClip> GetClips() => Clips.ToArray();

		public IEnumerable<TrackAsset> GetChildTracks() => Children.ToArray();

		// Adds a clip of a new T at the end of the track.
		public TimelineClip CreateClip<T>() where T : ScriptableObject, IPlayableAsset
		{
			T clipAsset = CreateInstance<T>();
			double clipDuration = clipAsset.duration;
			var clip = new TimelineClip(this)
			{
				asset = clipAsset,
				displayName = typeof(T).Name,
				start = duration,
				duration = double.IsInfinity(clipDuration) || clipDuration <= 0.0 ? 1.0 : clipDuration,
			};
			Clips.Add(clip);
			return clip;
		}

		public override Playable CreatePlayable(PlayableGraph graph, GameObject owner) => Playable.Null;

		public virtual Playable CreateTrackMixer(PlayableGraph graph, GameObject go, int inputCount) => Playable.Create(graph, inputCount);

		protected virtual Playable CreatePlayable(PlayableGraph graph, GameObject gameObject, TimelineClip clip)
		{
			var clipAsset = clip.asset as IPlayableAsset;
			return clipAsset != null ? clipAsset.CreatePlayable(graph, gameObject) : Playable.Null;
		}

		// The mixer with one input per clip; each clip playable starts paused and is switched on by the timeline when its time comes.
		internal Playable CreateMixerWithClips(PlayableGraph graph, GameObject go, List<KeyValuePair<TimelineClip, Playable>> clipPlayables)
		{
			TimelineClip[] clips = Clips.OrderBy(c => c.start).ToArray();
			Playable mixer = CreateTrackMixer(graph, go, clips.Length);
			for (int i = 0; i < clips.Length; i++)
			{
				Playable clipPlayable = CreatePlayable(graph, go, clips[i]);
				if (clipPlayable.IsValid())
				{
					clipPlayable.Pause();
					clipPlayable.SetDuration(clips[i].duration);
					graph.Connect(clipPlayable, 0, mixer, i);
					clipPlayables.Add(new KeyValuePair<TimelineClip, Playable>(clips[i], clipPlayable));
				}
			}
			return mixer;
		}
	}
}
