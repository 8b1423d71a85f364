// Stands in for the Unity engine: the per-frame evaluation of playing graphs in game time (the engine does this itself; here a
// hidden, kept-on-load GameObject's Update does it).
using System.Collections.Generic;

namespace UnityEngine.Playables
{
	internal sealed class GraphTicker : MonoBehaviour
	{
		private static readonly List<PlayableGraphData> graphs = new List<PlayableGraphData>();
		private static GraphTicker instance;

		internal static void Track(PlayableGraphData graph)
		{
			if (!graphs.Contains(graph))
			{
				graphs.Add(graph);
			}
			if (instance == null)
			{
				var holder = new GameObject("PlayableGraphTicker") { hideFlags = HideFlags.HideAndDontSave };
				DontDestroyOnLoad(holder);
				instance = holder.AddComponent<GraphTicker>();
			}
		}

		// Graphs a director drives are left to the director.
		internal static readonly HashSet<PlayableGraphData> DrivenElsewhere = new HashSet<PlayableGraphData>();

		private void Update()
		{
			graphs.RemoveAll(g => g.Destroyed);
			foreach (PlayableGraphData data in graphs.ToArray())
			{
				if (!data.Playing || DrivenElsewhere.Contains(data))
				{
					continue;
				}
				if (data.UpdateMode == DirectorUpdateMode.GameTime)
				{
					new PlayableGraph(data).Evaluate(Time.deltaTime);
				}
				else if (data.UpdateMode == DirectorUpdateMode.UnscaledGameTime)
				{
					new PlayableGraph(data).Evaluate(Time.unscaledDeltaTime);
				}
			}
		}
	}
}
