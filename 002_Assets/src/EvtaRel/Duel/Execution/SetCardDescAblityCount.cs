/*
 * Overwrites the ability count on the card description that the duel finds by card id.
 */
using Newtonsoft.Json;

namespace EvtaRel.Duel.Execution
{
    public class SetCardDescAblityCount : ExecutionBase
    {
        [JsonProperty]
        private readonly int cardId;
        [JsonProperty]
        private readonly int count;

        [JsonConstructor]
        public SetCardDescAblityCount(int cardId, int count)
        {
            this.cardId = cardId;
            this.count = count;
        }

        /// <summary>
        /// The stored count replaces the old value rather than adding to it. For example, a stored
        /// count of 2 leaves AblityCount at 2 whatever it was before.
        /// </summary>
        public override void Execute(Duel duel)
        {
            CardDesc cardDesc = duel.FindCardDesc(this.cardId);
            cardDesc.AblityCount = this.count;
        }
    }
}
