/*
 * Passes a character's position change, given as a before index and an after index, to
 * SetCharacterMoveFlag on the character in that card's slot. When the card is in no slot, Execute
 * returns with no effect. Both indices are forwarded exactly as serialized.
 */
using Newtonsoft.Json;

namespace EvtaRel.Duel.Execution
{
    internal class SetCharacterMoveFlag : ExecutionBase
    {
        [JsonProperty]
        private readonly int cardId;
        [JsonProperty]
        private readonly int beforeIndex;
        [JsonProperty]
        private readonly int afterIndex;

        [JsonConstructor]
        public SetCharacterMoveFlag(int cardId, int beforeIndex, int afterIndex)
        {
            this.cardId = cardId;
            this.beforeIndex = beforeIndex;
            this.afterIndex = afterIndex;
        }

        #region Implementation of IExecution
        public override void Execute(Duel duel)
        {
            var battlefield = duel.Battlefield;
            var slot = battlefield.FindSlot(cardId);
            if (slot == null)
                return;

            var character = slot.GetCharacter();
            character.SetCharacterMoveFlag(beforeIndex, afterIndex);
        }
        #endregion
    }
}
