// Stands in for the Unity engine: UnityEngine.Animations.AnimationPlayableOutput, a graph output that drives an Animator.
using UnityEngine.Playables;

namespace UnityEngine.Animations
{
	public class AnimationPlayableOutput : PlayableOutput
	{
		private AnimationPlayableOutput(PlayableGraph graph, string name, Animator target) : base(graph, name, target)
		{
		}

		public static AnimationPlayableOutput Create(PlayableGraph graph, string name, Animator target) => new AnimationPlayableOutput(graph, name, target);

		public Animator GetTarget() => Target as Animator;
	}
}
