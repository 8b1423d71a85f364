/*
 * Scenario condition that passes when the player's HP is strictly below Hp; with Hp 5, HP 5 fails
 * and HP 4 passes.
 */
using Newtonsoft.Json;
using Newtonsoft.Json.Converters;

namespace EvtaRel.Duel.Scenario.Condition
{
	public class IsPlayerHpLessThan : ICondition
	{
		[JsonProperty]
		[JsonConverter(typeof(StringEnumConverter))]
		public PlayerNo PlayerNo;

		[JsonProperty]
		public int Hp;

		public IsPlayerHpLessThan()
		{
		}

		public bool Check(Duel duel)
		{
			return duel.GetPlayer (PlayerNo).HP < Hp;
		}
	}
}
