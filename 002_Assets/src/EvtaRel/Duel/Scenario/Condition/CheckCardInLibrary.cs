/*
 * Scenario condition that tests whether a player's library holds a card found by name.
 */
using Newtonsoft.Json;
using Newtonsoft.Json.Converters;

namespace EvtaRel.Duel.Scenario.Condition
{
	public class CheckCardInLibrary : ICondition
	{
		[JsonProperty]
		public string CardName;

		[JsonProperty]
		public PlayerNo PlayerNo;

		[JsonProperty]
		public bool IsContain;

		public CheckCardInLibrary()
		{
		}

		public bool Check(Duel duel)
		{
			var player = duel.GetPlayer (PlayerNo);
			var library = player.GetLibrary ();
			var desc = library.FindCardByName (CardName);

			// Passes when presence equals IsContain, so a missing card with IsContain false
			// returns true.
			return (desc != null) == this.IsContain;
		}
	}
}
