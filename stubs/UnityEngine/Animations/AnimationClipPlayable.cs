// Stands in for the Unity engine: UnityEngine.Animations.AnimationClipPlayable, a playable that plays an AnimationClip over its length.
using UnityEngine.Playables;

namespace UnityEngine.Animations
{
	public struct AnimationClipPlayable : IPlayable
	{
		private readonly PlayableHandle handle;

		private AnimationClipPlayable(PlayableHandle handle)
		{
			this.handle = handle;
		}

		public static AnimationClipPlayable Create(PlayableGraph graph, AnimationClip clip)
		{
			var playable = new AnimationClipPlayable(graph.CreateNode(null, 0));
			playable.handle.Node.Clip = clip;
			if (clip != null)
			{
				playable.SetDuration(clip.length);
			}
			return playable;
		}

		public PlayableHandle GetHandle() => handle;

		public AnimationClip GetAnimationClip() => handle.Node?.Clip as AnimationClip;

		public static implicit operator Playable(AnimationClipPlayable playable) => new Playable(playable.handle);
	}
}
