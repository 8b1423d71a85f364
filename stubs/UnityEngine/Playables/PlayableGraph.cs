// Stands in for the Unity engine: UnityEngine.Playables.PlayableGraph, playables and outputs evaluated together. A playing graph
// in game time is evaluated once a frame (by GraphTicker); in manual mode only when Evaluate is called.
namespace UnityEngine.Playables
{
	public struct PlayableGraph
	{
		internal readonly PlayableGraphData Data;

		internal PlayableGraph(PlayableGraphData data)
		{
			Data = data;
		}

		public static PlayableGraph Create() => Create(null);

		public static PlayableGraph Create(string name) => new PlayableGraph(new PlayableGraphData { Name = name });

		public bool IsValid() => Data != null && !Data.Destroyed;

		public bool IsPlaying() => IsValid() && Data.Playing;

		public DirectorUpdateMode GetTimeUpdateMode() => Data.UpdateMode;

		public void SetTimeUpdateMode(DirectorUpdateMode value) => Data.UpdateMode = value;

		public int GetOutputCount() => Data.Outputs.Count;

		internal PlayableHandle CreateNode(IPlayableBehaviour behaviour, int inputCount)
		{
			var node = new PlayableNode { Graph = Data, Behaviour = behaviour };
			for (int i = 0; i < inputCount; i++)
			{
				node.Inputs.Add(null);
				node.Weights.Add(0f);
			}
			Data.Nodes.Add(node);
			return new PlayableHandle(node);
		}

		public bool Connect<U, V>(U source, int sourceOutputPort, V destination, int destinationInputPort) where U : struct, IPlayable where V : struct, IPlayable
		{
			destination.ConnectInput(destinationInputPort, source, sourceOutputPort);
			return true;
		}

		public void Play()
		{
			if (!IsValid() || Data.Playing)
			{
				return;
			}
			Data.Playing = true;
			GraphTicker.Track(Data);
			foreach (PlayableNode node in Data.Nodes.ToArray())
			{
				var playable = new Playable(new PlayableHandle(node));
				node.Behaviour?.OnGraphStart(playable);
				if (node.State == PlayState.Playing && !node.BehaviourPlaying)
				{
					node.BehaviourPlaying = true;
					node.Behaviour?.OnBehaviourPlay(playable, new FrameData { weight = 1f, effectivePlayState = PlayState.Playing });
				}
			}
		}

		public void Stop()
		{
			if (!IsValid() || !Data.Playing)
			{
				return;
			}
			Data.Playing = false;
			foreach (PlayableNode node in Data.Nodes.ToArray())
			{
				var playable = new Playable(new PlayableHandle(node));
				if (node.BehaviourPlaying)
				{
					node.BehaviourPlaying = false;
					node.Behaviour?.OnBehaviourPause(playable, new FrameData { weight = 1f, effectivePlayState = PlayState.Paused });
				}
				node.Behaviour?.OnGraphStop(playable);
			}
		}

		public void Destroy()
		{
			if (!IsValid())
			{
				return;
			}
			Stop();
			foreach (PlayableNode node in Data.Nodes.ToArray())
			{
				DestroyNode(node);
			}
			Data.Destroyed = true;
		}

		public void DestroyPlayable<U>(U playable) where U : struct, IPlayable
		{
			PlayableNode node = playable.GetHandle().Node;
			if (node != null && !node.Destroyed)
			{
				DestroyNode(node);
			}
		}

		private void DestroyNode(PlayableNode node)
		{
			node.Behaviour?.OnPlayableDestroy(new Playable(new PlayableHandle(node)));
			node.Destroyed = true;
			Data.Nodes.Remove(node);
		}

		public void Evaluate() => Evaluate(0f);

		// Advances the playables by deltaTime from each output's source down through the inputs; behaviours get PrepareFrame
		// before their inputs and ProcessFrame (with the output's target) after. A graph without outputs evaluates its root playables.
		public void Evaluate(float deltaTime)
		{
			if (!IsValid())
			{
				return;
			}
			if (Data.Outputs.Count > 0)
			{
				Data.Frame++;
				foreach (PlayableOutput output in Data.Outputs.ToArray())
				{
					EvaluateNode(output.Source, deltaTime, 1f, output.Target, output.SourcePort);
				}
				return;
			}
			foreach (PlayableNode node in Data.Nodes.ToArray())
			{
				if (!Data.Nodes.Exists(n => n.Inputs.Contains(node)))
				{
					EvaluateNode(node, deltaTime, 1f, null, -1);
				}
			}
		}

		// A paused playable is skipped with its inputs. A node several outputs share (each reading one input port) advances once a frame.
		private static void EvaluateNode(PlayableNode node, float deltaTime, float weight, object playerData, int port)
		{
			if (node == null || node.Destroyed || node.State != PlayState.Playing)
			{
				return;
			}
			var playable = new Playable(new PlayableHandle(node));
			float nodeDelta = (float)(deltaTime * node.Speed);
			var info = new FrameData { deltaTime = nodeDelta, weight = weight, effectivePlayState = node.State };
			bool first = port < 0 || node.Frame != node.Graph.Frame;
			if (first)
			{
				node.Frame = node.Graph.Frame;
				node.Behaviour?.PrepareFrame(playable, info);
				node.Time += nodeDelta;
			}
			for (int i = 0; i < node.Inputs.Count; i++)
			{
				if (port < 0 || port == i)
				{
					EvaluateNode(node.Inputs[i], nodeDelta, node.Weights[i], playerData, -1);
				}
			}
			if (first)
			{
				node.Behaviour?.ProcessFrame(playable, info, playerData);
			}
		}

		public void Disconnect<U>(U input, int inputPort) where U : struct, IPlayable
		{
			PlayableNode node = input.GetHandle().Node;
			node.Inputs[inputPort] = null;
			node.Weights[inputPort] = 0f;
		}

		// A root playable is one that no other playable of the graph takes as input.
		public Playable GetRootPlayable(int index)
		{
			var inputs = new System.Collections.Generic.HashSet<PlayableNode>();
			foreach (PlayableNode node in Data.Nodes)
			{
				inputs.UnionWith(node.Inputs);
			}
			int found = 0;
			foreach (PlayableNode node in Data.Nodes)
			{
				if (!node.Destroyed && !inputs.Contains(node) && found++ == index)
				{
					return new Playable(new PlayableHandle(node));
				}
			}
			return Playable.Null;
		}
	}
}
