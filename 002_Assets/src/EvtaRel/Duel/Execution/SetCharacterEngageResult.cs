/*
 * Records the engagement outcome on the character in a card's slot. Execute stops when no slot
 * holds the card. Otherwise it first sets the Combat flag and then stores the
 * CombatCharacterResult, so both change together.
 */
using Newtonsoft.Json;

namespace EvtaRel.Duel.Execution
{
    internal class SetCharacterEngageResult : ExecutionBase
    {
        [JsonProperty]
        private readonly int cardId;
        [JsonProperty]
        private readonly CombatCharacterResult engageResult;

        [JsonConstructor]
        public SetCharacterEngageResult(int cardId, CombatCharacterResult engageResult)
        {
            this.cardId = cardId;
            this.engageResult = engageResult;
        }

        #region Implementation of IExecution
        public override void Execute(Duel duel)
        {
            var battlefield = duel.Battlefield;
            var slot = battlefield.FindSlot(cardId);
            if (slot == null)
                return;

            var character = slot.GetCharacter();
            // Because of this flag, any character given an engage result here is also marked with
            // CharacterFlag.Combat.
            character.SetFlag(CharacterFlag.Combat);
            character.EngageResult = engageResult;
        }
        #endregion
    }
}
