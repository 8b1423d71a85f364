// Stands in for the Unity engine: UnityEngine.Playables.ScriptPlayableOutput, an output with no engine target (script playables only).
namespace UnityEngine.Playables
{
	public class ScriptPlayableOutput : PlayableOutput
	{
		private ScriptPlayableOutput(PlayableGraph graph, string name) : base(graph, name, null)
		{
		}

		public static ScriptPlayableOutput Create(PlayableGraph graph, string name) => new ScriptPlayableOutput(graph, name);
	}
}
