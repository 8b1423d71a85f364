/*
 * Locates a card's description by id through Duel.FindCardDesc and replaces its KnockoutCount
 * outright with the serialized count, rather than incrementing it.
 */
using Newtonsoft.Json;

namespace EvtaRel.Duel.Execution
{
    internal class SetCardKnockOutCount : ExecutionBase
    {
        [JsonProperty]
        private readonly int cardId;
        [JsonProperty]
        private readonly int count;

        [JsonConstructor]
        public SetCardKnockOutCount(int cardId, int count)
        {
            this.cardId = cardId;
            this.count = count;
        }

        #region Implementation of IExecution
        public override void Execute(Duel duel)
        {
            var cardDesc = duel.FindCardDesc(cardId);
            cardDesc.KnockoutCount = count;
        }
        #endregion
    }
}
