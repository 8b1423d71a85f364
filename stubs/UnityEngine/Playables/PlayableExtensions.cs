// Stands in for the Unity engine: UnityEngine.Playables.PlayableExtensions, the members every playable value has.
namespace UnityEngine.Playables
{
	public static class PlayableExtensions
	{
		private static PlayableNode Node<U>(U playable) where U : struct, IPlayable => playable.GetHandle().Node;

		public static bool IsValid<U>(this U playable) where U : struct, IPlayable => playable.GetHandle().IsValid();

		public static PlayableGraph GetGraph<U>(this U playable) where U : struct, IPlayable => new PlayableGraph(Node(playable)?.Graph);

		public static double GetTime<U>(this U playable) where U : struct, IPlayable => Node(playable)?.Time ?? 0.0;

		public static void SetTime<U>(this U playable, double value) where U : struct, IPlayable
		{
			if (Node(playable) != null)
			{
				Node(playable).Time = value;
			}
		}

		public static double GetDuration<U>(this U playable) where U : struct, IPlayable => Node(playable)?.Duration ?? 0.0;

		public static void SetDuration<U>(this U playable, double value) where U : struct, IPlayable
		{
			if (Node(playable) != null)
			{
				Node(playable).Duration = value;
			}
		}

		public static double GetSpeed<U>(this U playable) where U : struct, IPlayable => Node(playable)?.Speed ?? 0.0;

		public static void SetSpeed<U>(this U playable, double value) where U : struct, IPlayable
		{
			if (Node(playable) != null)
			{
				Node(playable).Speed = value;
			}
		}

		public static PlayState GetPlayState<U>(this U playable) where U : struct, IPlayable => Node(playable)?.State ?? PlayState.Paused;

		public static void Play<U>(this U playable) where U : struct, IPlayable
		{
			if (Node(playable) != null)
			{
				Node(playable).State = PlayState.Playing;
			}
		}

		public static void Pause<U>(this U playable) where U : struct, IPlayable
		{
			if (Node(playable) != null)
			{
				Node(playable).State = PlayState.Paused;
			}
		}

		public static int GetInputCount<U>(this U playable) where U : struct, IPlayable => Node(playable)?.Inputs.Count ?? 0;

		public static void SetInputCount<U>(this U playable, int value) where U : struct, IPlayable
		{
			PlayableNode node = Node(playable);
			while (node.Inputs.Count < value)
			{
				node.Inputs.Add(null);
				node.Weights.Add(0f);
			}
			while (node.Inputs.Count > value)
			{
				node.Inputs.RemoveAt(node.Inputs.Count - 1);
				node.Weights.RemoveAt(node.Weights.Count - 1);
			}
		}

		public static Playable GetInput<U>(this U playable, int inputIndex) where U : struct, IPlayable => new Playable(new PlayableHandle(Node(playable).Inputs[inputIndex]));

		public static float GetInputWeight<U>(this U playable, int inputIndex) where U : struct, IPlayable => Node(playable).Weights[inputIndex];

		public static void SetInputWeight<U>(this U playable, int inputIndex, float weight) where U : struct, IPlayable => Node(playable).Weights[inputIndex] = weight;

		/// <summary>
		/// sourceOutputIndex is ignored here, because the new input holds the source node itself;
		/// Unity connects that particular output port of the source playable.
		/// </summary>
		public static int AddInput<U, V>(this U playable, V sourcePlayable, int sourceOutputIndex, float weight = 0f) where U : struct, IPlayable where V : struct, IPlayable
		{
			PlayableNode node = Node(playable);
			node.Inputs.Add(sourcePlayable.GetHandle().Node);
			node.Weights.Add(weight);
			return node.Inputs.Count - 1;
		}

		public static void ConnectInput<U, V>(this U playable, int inputIndex, V sourcePlayable, int sourceOutputIndex) where U : struct, IPlayable where V : struct, IPlayable
			=> ConnectInput(playable, inputIndex, sourcePlayable, sourceOutputIndex, 0f);

		/// <summary>
		/// sourceOutputIndex is ignored here too, and the node is stored directly; Unity connects
		/// the given output port of the source playable.
		/// </summary>
		public static void ConnectInput<U, V>(this U playable, int inputIndex, V sourcePlayable, int sourceOutputIndex, float weight) where U : struct, IPlayable where V : struct, IPlayable
		{
			PlayableNode node = Node(playable);
			if (inputIndex >= node.Inputs.Count)
			{
				playable.SetInputCount(inputIndex + 1);
			}
			node.Inputs[inputIndex] = sourcePlayable.GetHandle().Node;
			node.Weights[inputIndex] = weight;
		}

		public static void Destroy<U>(this U playable) where U : struct, IPlayable => playable.GetGraph().DestroyPlayable(playable);
	}
}
