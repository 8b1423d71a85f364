/*
 * Overwrites the Turn counter of the character in a card's slot with resultTurn; if no slot holds
 * the card id, nothing changes. The value is assigned outright, so resultTurn 2 leaves Turn at 2
 * regardless of its earlier value.
 */
using Newtonsoft.Json;

namespace EvtaRel.Duel.Execution
{
    public class SetCharacterTurn : ExecutionBase
    {
        [JsonProperty]
        private readonly int cardId;
        [JsonProperty]
        private readonly int resultTurn;

        [JsonConstructor]
        public SetCharacterTurn(int cardId, int resultTurn)
        {
            this.cardId = cardId;
            this.resultTurn = resultTurn;
        }

        #region Implementation of IExecution
        public override void Execute(Duel duel)
        {
            var battlefield = duel.Battlefield;
            var slot = battlefield.FindSlot(this.cardId);
            if (slot == null)
                return;

            var character = slot.GetCharacter();
            character.Turn = this.resultTurn;
        }
        #endregion
    }
}
