/*
 * On execution, resolves a card id through the duel-wide FindCardDesc and enqueues that card onto
 * the given player's library.
 */
using Newtonsoft.Json;

namespace EvtaRel.Duel.Execution
{
    internal class AddCardToLibrary : ExecutionBase
    {
        [JsonProperty]
        private readonly PlayerNo playerNo;
        [JsonProperty]
        private readonly int cardId;

        [JsonConstructor]
        public AddCardToLibrary(PlayerNo playerNo, int cardId)
        {
            this.playerNo = playerNo;
            this.cardId = cardId;
        }

        public override void Execute(Duel duel)
        {
            var player = duel.GetPlayer(playerNo);
            var cardDesc = duel.FindCardDesc(cardId);
            // An id that does not resolve to a card leaves the library unchanged instead of
            // enqueuing null.
            if (cardDesc != null)
            {
                var library = player.GetLibrary();
                library.Enqueue(cardDesc);
            }
        }
    }
}
