/*
 * Scenario condition that tests whether a player's deck holds a card found by name.
 */
using Newtonsoft.Json;
using Newtonsoft.Json.Converters;

namespace EvtaRel.Duel.Scenario.Condition
{
	public class CheckCardInDeck : ICondition
	{
		[JsonProperty]
		public string CardName;

		[JsonProperty]
		public PlayerNo PlayerNo;

		[JsonProperty]
		public bool IsContain;

		public CheckCardInDeck()
		{
		}

		public bool Check(Duel duel)
		{
			var player = duel.GetPlayer (PlayerNo);
			var deck = player.GetDeck ();
			var desc = deck.FindCard (CardName);

			// Found with IsContain true, or not found with IsContain false, both pass; a found
			// card with IsContain false fails.
			return (desc != null) == IsContain;
		}
	}
}
