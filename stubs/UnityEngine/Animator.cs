// Stands in for the Unity engine: UnityEngine.Animator, plays states of its controller by name (the state played is remembered;
// no curves are applied) and owns the PlayableGraph that playables are built in.
using UnityEngine.Playables;

namespace UnityEngine
{
	public class Animator : Behaviour
	{
		private PlayableGraph graph;
		private string stateName;
		private float stateSeconds;

		public RuntimeAnimatorController runtimeAnimatorController { get; set; }

		public float speed { get; set; } = 1f;

		public PlayableGraph playableGraph
		{
			get
			{
				if (!graph.IsValid())
				{
					graph = PlayableGraph.Create(name);
				}
				return graph;
			}
		}

		public void Play(string stateName) => Play(stateName, 0, 0f);

		public void Play(string stateName, int layer) => Play(stateName, layer, 0f);

		public void Play(string stateName, int layer, float normalizedTime)
		{
			this.stateName = stateName;
			stateSeconds = 0f;
		}

		// Advances the current state by deltaTime at the animator's speed (no curves are applied).
		public void Update(float deltaTime) => stateSeconds += deltaTime * speed;

		public AnimatorStateInfo GetCurrentAnimatorStateInfo(int layerIndex) => new AnimatorStateInfo { Name = stateName };
	}
}
