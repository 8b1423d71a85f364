/*
 * Scenario condition that passes when the player's hand holds a card found by exact name.
 */
using Newtonsoft.Json;
using Newtonsoft.Json.Converters;

namespace EvtaRel.Duel.Scenario.Condition
{
	public class IsCardOnHand : ICondition
	{
		[JsonProperty]
		public string CardName;

        /// <summary>
        /// The converter writes and reads the player as the enum member name.
        /// </summary>
        [JsonProperty]
        [JsonConverter(typeof(StringEnumConverter))]
        public PlayerNo PlayerNo;

		public IsCardOnHand()
		{
		}

		public bool Check(Duel duel)
		{
			var hand = duel.GetPlayer (PlayerNo).GetHand ();
            var cardDesc = hand.FindCardByName(CardName);
			return cardDesc != null;
		}
	}
}
