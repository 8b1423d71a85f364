// Stands in for the Unity engine: UnityEngine.AnimationClip, an animation asset (its length and looping; no curves are sampled).
namespace UnityEngine
{
	public sealed class AnimationClip : Motion
	{
		public float length { get; internal set; }

		public bool isLooping { get; internal set; }

		public float frameRate { get; set; } = 60f;
	}
}
