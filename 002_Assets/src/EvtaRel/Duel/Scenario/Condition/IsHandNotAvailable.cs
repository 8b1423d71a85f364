/*
 * Condition that is true when no card in the player's hand reports IsCardAvailable. It stops at
 * the first available card, and an empty hand also gives true because the loop never runs.
 */
using Newtonsoft.Json;
using Newtonsoft.Json.Converters;

namespace EvtaRel.Duel.Scenario.Condition
{
    public class IsHandNotAvailable : ICondition
    {
        [JsonConverter(typeof(StringEnumConverter))]
        public PlayerNo PlayerNo;

        public bool Check(EvtaRel.Duel.Duel duel)
        {
            var player = duel.GetPlayer(PlayerNo);
            var hand = player.GetHand();
            var cards = hand.GetCardList();
            foreach (var card in cards)
            {
                if (card.IsCardAvailable)
                {
                    return false;
                }
            }
            return true;
        }
    }
}
