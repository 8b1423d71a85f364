/*
 * Clears the Moved flag from the character in the battlefield slot that holds a given card id.
 */
using Newtonsoft.Json;

namespace EvtaRel.Duel.Execution
{
    class RemoveCharacterMoveFlag : ExecutionBase
    {
        [JsonProperty] private readonly int cardId;

        [JsonConstructor]
        public RemoveCharacterMoveFlag(int cardId)
        {
            this.cardId = cardId;
        }

        /// <summary>
        /// Finds the slot by card id and takes its character. Moved is removed only when the
        /// character's flag dictionary contains it, so a character that has not moved is left
        /// unchanged.
        /// </summary>
        public override void Execute(Duel duel)
        {
            Battlefield battlefield = duel.Battlefield;
            Slot findSlot = battlefield.FindSlot(cardId);
            Character character = findSlot.GetCharacter();
            if (character.GetFlags().ContainsKey(CharacterFlag.Moved))
            {
                character.RemoveFlag(CharacterFlag.Moved);
            }
        }
    }
}
