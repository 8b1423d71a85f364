// Stands in for the Unity engine: UnityEngine.RuntimeAnimatorController, an animator's state machine asset.
namespace UnityEngine
{
	public class RuntimeAnimatorController : Object
	{
		public AnimationClip[] animationClips { get; internal set; } = new AnimationClip[0];
	}
}
