// Stands in for the Unity engine: UnityEngine.Playables.DirectorWrapMode, what a director does at the end of its timeline.
namespace UnityEngine.Playables
{
	public enum DirectorWrapMode
	{
		Hold,
		Loop,
		None,
	}
}
