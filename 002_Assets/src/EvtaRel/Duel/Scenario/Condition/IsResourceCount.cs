/*
 * Scenario condition that passes when the player's ResourceCount equals Resource exactly, with no
 * tolerance above or below.
 */
using Newtonsoft.Json;
using Newtonsoft.Json.Converters;

namespace EvtaRel.Duel.Scenario.Condition
{
	public class IsResourceCount : ICondition
	{
		[JsonProperty]
		public PlayerNo PlayerNo;

		[JsonProperty]
		public int Resource;

		public IsResourceCount()
		{
		}

		public bool Check(Duel duel)
		{
			var player = duel.GetPlayer (PlayerNo);
			return player.ResourceCount == Resource;
		}
	}
}
