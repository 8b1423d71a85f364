// Stands in for the Unity engine: UnityEngine.Animations.AnimationPlayableExtensions, animation members of any playable.
using UnityEngine.Playables;

namespace UnityEngine.Animations
{
	public static class AnimationPlayableExtensions
	{
		// The clip whose curves animate the playable's fields (kept; no curves are sampled here).
		public static void SetAnimatedProperties<U>(this U playable, AnimationClip clip) where U : struct, IPlayable
		{
			PlayableNode node = playable.GetHandle().Node;
			if (node != null)
			{
				node.Clip = clip;
			}
		}
	}
}
