// Stands in for the Unity engine: UnityEngine.Playables.PlayableHandle, the reference every playable value holds.
namespace UnityEngine.Playables
{
	public struct PlayableHandle
	{
		internal PlayableNode Node;

		internal PlayableHandle(PlayableNode node)
		{
			Node = node;
		}

		public bool IsValid() => Node != null && !Node.Destroyed && !Node.Graph.Destroyed;
	}
}
