// Stands in for the Unity engine: UnityEngine.Timeline.TimelinePlayable, the behaviour of a timeline's root playable: before each
// frame it plays the clips the time is inside (at their local time) and pauses the others.
using System.Collections.Generic;
using UnityEngine.Playables;

namespace UnityEngine.Timeline
{
	public class TimelinePlayable : PlayableBehaviour
	{
		private readonly List<KeyValuePair<TimelineClip, Playable>> clips;

		public TimelinePlayable()
		{
			clips = new List<KeyValuePair<TimelineClip, Playable>>();
		}

		internal TimelinePlayable(List<KeyValuePair<TimelineClip, Playable>> clips)
		{
			this.clips = clips;
		}

		public override void PrepareFrame(Playable playable, FrameData info)
		{
			double time = playable.GetTime() + info.deltaTime;
			foreach (KeyValuePair<TimelineClip, Playable> pair in clips)
			{
				TimelineClip clip = pair.Key;
				Playable clipPlayable = pair.Value;
				bool inside = time >= clip.start && time < clip.end;
				PlayableNode node = clipPlayable.GetHandle().Node;
				if (inside)
				{
					clipPlayable.SetTime(clip.ToLocalTime(time) - info.deltaTime * clip.timeScale);
					if (!node.BehaviourPlaying)
					{
						clipPlayable.Play();
						node.BehaviourPlaying = true;
						node.Behaviour?.OnBehaviourPlay(clipPlayable, new FrameData { weight = 1f, effectivePlayState = PlayState.Playing });
					}
				}
				else if (node.BehaviourPlaying)
				{
					clipPlayable.Pause();
					node.BehaviourPlaying = false;
					node.Behaviour?.OnBehaviourPause(clipPlayable, new FrameData { weight = 0f, effectivePlayState = PlayState.Paused });
				}
			}
		}
	}
}
