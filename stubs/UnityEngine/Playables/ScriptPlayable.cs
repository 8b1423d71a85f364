// Stands in for the Unity engine: UnityEngine.Playables.ScriptPlayable<T>, a playable driven by a PlayableBehaviour.
namespace UnityEngine.Playables
{
	public struct ScriptPlayable<T> : IPlayable where T : class, IPlayableBehaviour, new()
	{
		private readonly PlayableHandle handle;

		private ScriptPlayable(PlayableHandle handle)
		{
			this.handle = handle;
		}

		public static ScriptPlayable<T> Create(PlayableGraph graph, int inputCount = 0) => Create(graph, new T(), inputCount);

		// The template is the behaviour the playable runs (Unity copies it; here the given one is used).
		public static ScriptPlayable<T> Create(PlayableGraph graph, T template, int inputCount = 0)
		{
			var playable = new ScriptPlayable<T>(graph.CreateNode(template ?? new T(), inputCount));
			playable.GetBehaviour().OnPlayableCreate(playable);
			return playable;
		}

		public PlayableHandle GetHandle() => handle;

		public T GetBehaviour() => handle.Node?.Behaviour as T;

		public static implicit operator Playable(ScriptPlayable<T> playable) => new Playable(playable.handle);

		public static explicit operator ScriptPlayable<T>(Playable playable) => new ScriptPlayable<T>(playable.GetHandle());
	}
}
