/*
 * Scenario condition that passes when the player's HP is at or above MaxHp, so any excess over
 * MaxHp also counts.
 */
using Newtonsoft.Json;
using Newtonsoft.Json.Converters;

namespace EvtaRel.Duel.Scenario.Condition
{
	public class IsPlayerFullHp : ICondition
	{
		[JsonProperty]
		[JsonConverter(typeof(StringEnumConverter))]
		public PlayerNo PlayerNo;

		public IsPlayerFullHp()
		{
		}

		public bool Check(Duel duel)
		{
			return duel.GetPlayer (PlayerNo).HP >= duel.GetPlayer (PlayerNo).MaxHp;
		}
	}
}
