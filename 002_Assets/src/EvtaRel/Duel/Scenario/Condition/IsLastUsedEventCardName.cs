/*
 * Scenario condition that passes when the most recently used event card has the given name.
 */
using Newtonsoft.Json;
using Newtonsoft.Json.Converters;

namespace EvtaRel.Duel.Scenario.Condition
{
	public class IsLastUsedEventCardName : ICondition
	{
		[JsonProperty]
		public string CardName;

		public IsLastUsedEventCardName()
		{
		}

		public bool Check(Duel duel)
		{
            // Before any event card has been recorded, the result is false.
            if (duel.LastUsedEventCardInfo == null)
            {
				return false;
			}
			int cardId = duel.LastUsedEventCardInfo.cardId;

			return duel.GetCardName(cardId) == this.CardName;
		}
	}
}
