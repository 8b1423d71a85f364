/*
 * Scenario condition that passes when every card in the player's hand costs exactly Cost.
 */
using Newtonsoft.Json;
using Newtonsoft.Json.Converters;
using EvtaRel.Data;

namespace EvtaRel.Duel.Scenario.Condition
{
	public class IsHandCardCost : ICondition
	{
		[JsonProperty]
		public PlayerNo PlayerNo;

		[JsonProperty]
		public int Cost;

		public IsHandCardCost()
		{
		}

		public bool Check(Duel duel)
		{
			var player = duel.GetPlayer (PlayerNo);
			var hand = player.GetHand();
			// One card of another cost fails the check; an empty hand passes, since no card breaks
			// the rule.
			foreach (var cardId in hand.CardIdList)
			{
				var cardDesc = hand.FindCardById(cardId);
				var data = duel.CardFactory.GetCardData(cardDesc.Name);

				if (data.cost != this.Cost)
				{
					return false;
				}
			}

			return true;
		}
	}
}
