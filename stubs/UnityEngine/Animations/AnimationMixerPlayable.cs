// Stands in for the Unity engine: UnityEngine.Animations.AnimationMixerPlayable, blends its input animations by weight.
using UnityEngine.Playables;

namespace UnityEngine.Animations
{
	public struct AnimationMixerPlayable : IPlayable
	{
		private readonly PlayableHandle handle;

		private AnimationMixerPlayable(PlayableHandle handle)
		{
			this.handle = handle;
		}

		public static AnimationMixerPlayable Create(PlayableGraph graph, int inputCount = 0) => new AnimationMixerPlayable(graph.CreateNode(null, inputCount));

		public PlayableHandle GetHandle() => handle;

		public static implicit operator Playable(AnimationMixerPlayable playable) => new Playable(playable.handle);
	}
}
