// Stands in for the Unity engine: UnityEngine.Playables.PlayableOutput, where a graph's result goes (a source playable and a target).
namespace UnityEngine.Playables
{
	public class PlayableOutput
	{
		internal PlayableNode Source;
		internal Object Target;

		// The input of the source this output reads (-1: all of them).
		internal int SourcePort = -1;

		internal PlayableOutput(PlayableGraph graph, string name, Object target)
		{
			Name = name;
			Target = target;
			graph.Data.Outputs.Add(this);
		}

		internal string Name { get; }

		public void SetSourcePlayable<V>(V value) where V : struct, IPlayable => Source = value.GetHandle().Node;

		public void SetSourcePlayable<V>(V value, int port) where V : struct, IPlayable
		{
			Source = value.GetHandle().Node;
			SourcePort = port;
		}

		public Playable GetSourcePlayable() => new Playable(new PlayableHandle(Source));

		public void SetTarget(Object value) => Target = value;
	}
}
