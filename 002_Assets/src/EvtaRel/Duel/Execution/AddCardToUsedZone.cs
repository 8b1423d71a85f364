/*
 * Adds a card to a player's used zone on execution. The card is looked up only in that player's
 * deck, so the id must belong to that deck.
 */
using Newtonsoft.Json;

namespace EvtaRel.Duel.Execution
{
    internal class AddCardToUsedZone : ExecutionBase
    {
        [JsonProperty]
        private readonly PlayerNo playerNo;
        [JsonProperty]
        private readonly int cardId;
        [JsonProperty]
        private readonly bool isToken;

        [JsonConstructor]
        public AddCardToUsedZone(PlayerNo playerNo, int cardId, bool isToken)
        {
            this.playerNo = playerNo;
            this.cardId = cardId;
            this.isToken = isToken;
        }

        public override void Execute(Duel duel)
        {
            var player = duel.GetPlayer(playerNo);
            var deck = player.GetDeck();
            var cardDesc = deck.FindCardById(cardId);
            // Token cards never enter the hand or library, so the deck lookup cannot find them;
            // they are skipped instead of being added.
            if (cardDesc == null && isToken) {
                // トークンカードは手札や山札に入っていないのでカード情報がとれない
                return;
            }
            var usedZone = player.GetUsedZone();
            usedZone.AddCard(cardDesc);
        }
    }
}
