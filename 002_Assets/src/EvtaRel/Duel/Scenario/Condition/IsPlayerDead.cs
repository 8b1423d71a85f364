/*
 * Scenario condition that passes when the player's HP has dropped to zero or below.
 */
using Newtonsoft.Json;
using Newtonsoft.Json.Converters;

namespace EvtaRel.Duel.Scenario.Condition
{
	public class IsPlayerDead : ICondition
	{
		[JsonProperty]
		[JsonConverter(typeof(StringEnumConverter))]
		public PlayerNo PlayerNo;

		public IsPlayerDead()
		{
		}

		public bool Check(Duel duel)
		{
			return duel.GetPlayer (PlayerNo).HP <= 0;
		}
	}
}
