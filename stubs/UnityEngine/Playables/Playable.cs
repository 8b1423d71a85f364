// Stands in for the Unity engine: UnityEngine.Playables.Playable, a node of a PlayableGraph.
namespace UnityEngine.Playables
{
	public struct Playable : IPlayable
	{
		private readonly PlayableHandle handle;

		internal Playable(PlayableHandle handle)
		{
			this.handle = handle;
		}

		public static Playable Null => new Playable(default(PlayableHandle));

		public static Playable Create(PlayableGraph graph, int inputCount = 0) => new Playable(graph.CreateNode(null, inputCount));

		public PlayableHandle GetHandle() => handle;

		public bool Equals(Playable other) => handle.Node == other.handle.Node;
	}
}
