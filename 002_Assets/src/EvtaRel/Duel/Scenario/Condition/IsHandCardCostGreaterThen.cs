/*
 * Condition that is true as soon as one card in a player's hand has a data cost strictly above
 * Cost.
 */
using Newtonsoft.Json;

namespace EvtaRel.Duel.Scenario.Condition
{
    public class IsHandCardCostGreaterThen : ICondition
    {
        [JsonProperty]
        public PlayerNo PlayerNo;

        [JsonProperty]
        public int Cost;

        public IsHandCardCostGreaterThen()
        {
        }

        /// <summary>
        /// Each hand id is resolved to its CardDesc, then by name to the card factory's CardData.
        /// The first cost over the threshold returns true, and an empty hand returns false.
        /// </summary>
        public bool Check(Duel duel)
        {
            Player player = duel.GetPlayer(PlayerNo);
            Hand hand = player.GetHand();
            foreach (int cardId in hand.CardIdList)
            {
                CardDesc cardDesc = hand.FindCardById(cardId);
                EvtaRel.Data.CardData cardData = duel.CardFactory.GetCardData(cardDesc.Name);
                if (cardData.cost > Cost)
                {
                    return true;
                }
            }

            return false;
        }
    }
}
