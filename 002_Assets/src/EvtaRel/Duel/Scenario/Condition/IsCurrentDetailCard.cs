/*
 * Scenario condition that passes when the card currently shown in detail has the given name.
 */
using Newtonsoft.Json;
using Newtonsoft.Json.Converters;

namespace EvtaRel.Duel.Scenario.Condition
{
	public class IsCurrentDetailCard : ICondition
	{
		[JsonProperty]
		public string CardName;

		public IsCurrentDetailCard()
		{
		}

		public bool Check(Duel duel)
		{
            // When no detail card is set, the result is false.
            return duel.currentDetailCard != null && duel.currentDetailCard.Name == this.CardName;
		}
	}
}
