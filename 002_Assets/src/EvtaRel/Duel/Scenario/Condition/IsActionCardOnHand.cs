/*
 * Scenario condition that passes when the player's hand holds at least one card whose card data,
 * looked up by name, has type EventCard.
 */
using Newtonsoft.Json;
using Newtonsoft.Json.Converters;
using EvtaRel.Data;

namespace EvtaRel.Duel.Scenario.Condition
{
	public class IsActionCardOnHand : ICondition
	{
		[JsonConverter(typeof(StringEnumConverter))]
		public PlayerNo PlayerNo;

		public IsActionCardOnHand()
		{
		}

		public bool Check(Duel duel)
		{
			var hand = duel.GetPlayer (PlayerNo).GetHand ();
			var cardDescList = hand.GetCardList ();
			foreach(var cardDesc in cardDescList)
			{
				var cardData = duel.CardFactory.GetCardData(cardDesc.Name);
				// Stops at the first such card; an empty hand returns false.
				if (cardData.cardType == CardType.EventCard)
				{
					return true;
				}
			}

			return false;
		}
	}
}
