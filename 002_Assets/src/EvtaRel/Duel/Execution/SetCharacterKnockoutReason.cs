/*
 * Records a knockout reason on the character in the slot that holds a given card id.
 */
using Newtonsoft.Json;

namespace EvtaRel.Duel.Execution
{
    public class SetCharacterKnockoutReason : ExecutionBase
    {
        [JsonProperty]
        private readonly int cardId;
        [JsonProperty]
        private readonly CharacterKnockoutReason koReason;

        [JsonConstructor]
        public SetCharacterKnockoutReason(int cardId, CharacterKnockoutReason koReason)
        {
            this.cardId = cardId;
            this.koReason = koReason;
        }

        /// <summary>
        /// Finds the slot by card id and writes the reason only while the slot still has a
        /// character. When the slot is empty there is nothing to change, and the execution does
        /// nothing.
        /// </summary>
        public override void Execute(Duel duel)
        {
            Slot slot = duel.Battlefield.FindSlot(this.cardId);
            Character tempCharacter = slot.GetCharacter();
            if (tempCharacter != null)
            {
                tempCharacter.KoReason = this.koReason;
            }
        }
    }
}
