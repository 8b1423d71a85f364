/*
 * Passes from the given campaign-relative turn onward.
 */
using Newtonsoft.Json;
using Newtonsoft.Json.Converters;

namespace EvtaRel.Duel.Scenario.Condition
{
	public class IsAfterTurn : ICondition
	{
		[JsonProperty]
		public int Turn;

		public IsAfterTurn()
		{
		}

		public bool Check(Duel duel)
		{
			// The relative turn counts from 1: with CampaignStartTurn 5 and duel.Turn 7 it is 3,
			// so Turn 3 passes.
			return (duel.Turn - duel.CampaignStartTurn + 1) >= Turn; 
		}
	}
}
