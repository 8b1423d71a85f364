// Stands in for the Unity engine: UnityEngine.Playables.PlayState.
namespace UnityEngine.Playables
{
	public enum PlayState
	{
		Paused,
		Playing,
	}
}
