/*
 * Adds one card description to a given player's deck when executed, by passing it to the deck's
 * AddCardDebug method.
 */
using Newtonsoft.Json;

namespace EvtaRel.Duel.Execution
{
    class RegisterCardToDeckScript : ExecutionBase
    {
        /// <summary>
        /// Both fields are private but marked JsonProperty, so they still round-trip through JSON.
        /// </summary>
        [JsonProperty]
        readonly private PlayerNo playerNo;
        [JsonProperty]
        readonly private CardDesc card;

        [JsonConstructor]
        public RegisterCardToDeckScript(PlayerNo playerNo, CardDesc card)
        {
            this.playerNo = playerNo;
            this.card = card;
        }

        public override void Execute(Duel duel)
        {
            Player player = duel.GetPlayer(playerNo);
            Deck deck = player.GetDeck();
            deck.AddCardDebug(card);
        }
    }
}
