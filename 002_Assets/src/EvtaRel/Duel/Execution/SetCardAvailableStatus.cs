/*
 * Toggles whether a card is available and keeps that card's list of hand-card UI executions in
 * step. Marking the card unavailable appends the carried UI execution to the list. Marking it
 * available removes every entry that IsSameExecution reports as matching the carried one.
 */
using Newtonsoft.Json;

namespace EvtaRel.Duel.Execution
{
    public class SetCardAvailableStatus : ExecutionBase
    {
        [JsonProperty]
        private readonly int cardId;
        [JsonProperty]
        private readonly bool isAvailable;
        [JsonProperty]
        private readonly HandCardCardAvailableUIExecution handCardAvailableExecution;

        [JsonConstructor]
        public SetCardAvailableStatus(int cardId, bool isAvailable, HandCardCardAvailableUIExecution handCardAvailableExecution)
        {
            this.cardId = cardId;
            this.isAvailable = isAvailable;
            this.handCardAvailableExecution = handCardAvailableExecution;
        }

        #region Implementation of IExecution
        public override void Execute(Duel duel)
        {
            var cardDesc = duel.FindCardDesc(cardId);
            cardDesc.IsCardAvailable = isAvailable;
            if (isAvailable)
            {
                var uiList = cardDesc.HandCardUIExecutions;
                // Walks backwards so that RemoveAt does not shift entries still to be visited;
                // with matches at indices 1 and 3, index 3 goes first and index 1 is still valid.
                for (int i = uiList.Count - 1; i >= 0; --i)
                {
                    // Entries of any other UI execution type are skipped and stay in the list.
                    if (!(uiList[i] is HandCardCardAvailableUIExecution availableExecution))
                        continue;
                    if (availableExecution.IsSameExecution(handCardAvailableExecution))
                    {
                        uiList.RemoveAt(i);
                    }
                }
            }
            else
            {
                cardDesc.HandCardUIExecutions.Add(handCardAvailableExecution);
            }
        }
        #endregion
    }
}
