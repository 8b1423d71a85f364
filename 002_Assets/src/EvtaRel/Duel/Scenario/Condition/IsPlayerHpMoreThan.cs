/*
 * Scenario condition that passes when the player's HP is at least Hp, so HP equal to Hp passes;
 * with Hp 5, HP 5 passes.
 */
using Newtonsoft.Json;
using Newtonsoft.Json.Converters;

namespace EvtaRel.Duel.Scenario.Condition
{
	public class IsPlayerHpMoreThan : ICondition
	{
		[JsonProperty]
		[JsonConverter(typeof(StringEnumConverter))]
		public PlayerNo PlayerNo;

		[JsonProperty]
		public int Hp;

		public IsPlayerHpMoreThan()
		{
		}

		public bool Check(Duel duel)
		{
			return duel.GetPlayer (PlayerNo).HP >= Hp;
		}
	}
}
