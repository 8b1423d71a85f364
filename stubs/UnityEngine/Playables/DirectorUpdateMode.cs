// Stands in for the Unity engine: UnityEngine.Playables.DirectorUpdateMode, which clock advances a graph.
namespace UnityEngine.Playables
{
	public enum DirectorUpdateMode
	{
		DSPClock,
		GameTime,
		UnscaledGameTime,
		Manual,
	}
}
