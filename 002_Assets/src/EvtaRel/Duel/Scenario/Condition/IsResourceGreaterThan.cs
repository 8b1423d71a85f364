/*
 * Scenario condition that passes when the player's ResourceCount is strictly above Resource, so
 * Resource 2 needs 3 or more.
 */
using Newtonsoft.Json;
using Newtonsoft.Json.Converters;

namespace EvtaRel.Duel.Scenario.Condition
{
	public class IsResourceGreaterThan : ICondition
	{
		[JsonProperty]
		public PlayerNo PlayerNo;

		[JsonProperty]
		public int Resource;

		public IsResourceGreaterThan()
		{
		}

		public bool Check(Duel duel)
		{
			var player = duel.GetPlayer (PlayerNo);
			return player.ResourceCount > Resource;
		}
	}
}
