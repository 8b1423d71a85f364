// Stands in for the Unity engine: UnityEngine.Timeline.TimelineClip, a clip asset placed on a track from start for duration.
namespace UnityEngine.Timeline
{
	public class TimelineClip
	{
		internal TimelineClip(TrackAsset parentTrack)
		{
			this.parentTrack = parentTrack;
		}

		public TrackAsset parentTrack { get; }

		public Object asset { get; set; }

		public string displayName { get; set; }

		public double start { get; set; }

		public double duration { get; set; }

		public double end => start + duration;

		public double clipIn { get; set; }

		public double timeScale { get; set; } = 1.0;

		public AnimationClip curves { get; set; }

		public bool isLooping => false;

		// The clip's local time at the given timeline time.
		public double ToLocalTime(double time) => (time - start) * timeScale + clipIn;
	}
}
