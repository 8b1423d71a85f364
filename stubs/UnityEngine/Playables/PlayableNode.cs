// Stands in for the Unity engine: the data behind a Playable of the UnityEngine.Playables stand-in (time, speed, inputs, behaviour).
using System.Collections.Generic;

namespace UnityEngine.Playables
{
	internal sealed class PlayableNode
	{
		public PlayableGraphData Graph;
		public double Time;
		public double Duration = double.MaxValue;
		public double Speed = 1.0;
		public PlayState State = PlayState.Playing;
		public bool Destroyed;
		public IPlayableBehaviour Behaviour;
		public Object Clip;
		public readonly List<PlayableNode> Inputs = new List<PlayableNode>();
		public readonly List<float> Weights = new List<float>();
		public bool BehaviourPlaying;
		public int Frame = -1;
	}
}
