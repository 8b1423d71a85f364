/*
 * Event-mode duel settings with no extra members; the parameterless form uses the server-provided
 * name and leaves StageId at zero.
 */
using ClientMV.Data;
using Newtonsoft.Json;

namespace ClientMV.DuelScene
{
	public class EventModeDuelSceneParameter : DuelSceneParameter
	{
		public EventModeDuelSceneParameter()
		{
		}

		public EventModeDuelSceneParameter(string myName, string opponentName, int stageId)
			: base(myName, opponentName, stageId)
		{
		}
	}
}
