/*
 * Scenario condition that passes when DuelCalculator reports fewer than Count matched slots for
 * the player, using the same flags as the greater-than check.
 */
using System;
using Newtonsoft.Json;
using Newtonsoft.Json.Converters;

namespace EvtaRel.Duel.Scenario.Condition
{
	public class IsMatchedSlotsLessThan : ICondition
	{
		[JsonProperty]
		[JsonConverter(typeof(StringEnumConverter))]
		public PlayerNo PlayerNo;

		[JsonProperty]
		public int  Count;

		public IsMatchedSlotsLessThan()
		{
		}

		public bool Check(Duel duel)
		{
			// Count 0 never passes.
			return DuelCalculator.GetMatchedSlots (duel, PlayerNo, true, true, true).Count < Count;
		}
	}
}
