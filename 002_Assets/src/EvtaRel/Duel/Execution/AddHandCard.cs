/*
 * Puts a card into a player's hand on execution. The id is resolved through the duel-wide
 * FindCardDesc, not the player's own deck. PlayerNo and CardId are public readonly fields that
 * other code can read.
 */
using Newtonsoft.Json;

namespace EvtaRel.Duel.Execution
{
    internal class AddHandCard : ExecutionBase
    {
        [JsonProperty]
        public readonly PlayerNo PlayerNo;
        [JsonProperty]
        public readonly int CardId;

        [JsonConstructor]
        public AddHandCard(PlayerNo playerNo, int cardId)
        {
            this.PlayerNo = playerNo;
            this.CardId = cardId;
        }

        public override void Execute(Duel duel)
        {
            var player = duel.GetPlayer(this.PlayerNo);
            var cardDesc = duel.FindCardDesc(CardId);
            player.AddHandCard(cardDesc);
        }
    }
}
