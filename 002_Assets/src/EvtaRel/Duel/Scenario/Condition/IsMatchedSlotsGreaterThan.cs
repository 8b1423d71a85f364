/*
 * Scenario condition that passes when DuelCalculator reports strictly more than Count matched
 * slots for the player, with all three of its flags set.
 */
using Newtonsoft.Json;
using Newtonsoft.Json.Converters;

namespace EvtaRel.Duel.Scenario.Condition
{
	public class IsMatchedSlotsGreaterThan : ICondition
	{
		[JsonProperty]
		[JsonConverter(typeof(StringEnumConverter))]
		public PlayerNo PlayerNo;

		[JsonProperty]
		public int Count;

		public IsMatchedSlotsGreaterThan()
		{
		}

		public bool Check(Duel duel)
		{
			return DuelCalculator.GetMatchedSlots (duel, PlayerNo, true, true, true).Count > Count;
		}
	}
}
