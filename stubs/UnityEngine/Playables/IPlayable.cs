// Stands in for the Unity engine: UnityEngine.Playables.IPlayable, a value that is a playable of a graph.
namespace UnityEngine.Playables
{
	public interface IPlayable
	{
		PlayableHandle GetHandle();
	}
}
