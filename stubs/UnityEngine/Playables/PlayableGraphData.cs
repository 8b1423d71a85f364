// Stands in for the Unity engine: the data behind a PlayableGraph of the UnityEngine.Playables stand-in.
using System.Collections.Generic;

namespace UnityEngine.Playables
{
	internal sealed class PlayableGraphData
	{
		public string Name;
		public bool Playing;
		public bool Destroyed;
		public int Frame;
		public DirectorUpdateMode UpdateMode = DirectorUpdateMode.GameTime;
		public readonly List<PlayableNode> Nodes = new List<PlayableNode>();
		public readonly List<PlayableOutput> Outputs = new List<PlayableOutput>();
	}
}
