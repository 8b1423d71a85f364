/*
 * Execution that takes the oldest entry from the duel's queue of used event card info and looks up
 * that entry's card by its ID.
 */
using Newtonsoft.Json;

namespace EvtaRel.Duel.Execution
{
    internal class DequeueUsedEventCardInfo : ExecutionBase
    {
        [JsonProperty]
        private readonly string cardName;

        [JsonConstructor]
        public DequeueUsedEventCardInfo(string cardName)
        {
            this.cardName = cardName;
        }

        public override void Execute(Duel duel)
        {
            // Dequeue removes the entry, so each run uses up one entry.
            var cardInfo = duel.UsedEventCardInfos.Dequeue();
            var card = duel.FindCardDesc(cardInfo.cardId);
        }

    }
}
