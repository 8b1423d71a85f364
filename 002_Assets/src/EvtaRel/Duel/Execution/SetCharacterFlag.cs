/*
 * Sets or clears one CharacterFlag on the character in a card's slot, and does nothing when no
 * slot holds that card id.
 */
using Newtonsoft.Json;

namespace EvtaRel.Duel.Execution
{
    internal class SetCharacterFlag : ExecutionBase
    {
        [JsonProperty]
        private readonly int cardId;
        [JsonProperty]
        private readonly CharacterFlag characterFlag;
        [JsonProperty]
        private readonly bool isSet;

        [JsonConstructor]
        public SetCharacterFlag(int cardId, CharacterFlag characterFlag, bool isSet = true)
        {
            this.cardId = cardId;
            this.characterFlag = characterFlag;
            this.isSet = isSet;
        }

        #region Implementation of IExecution

        public override void Execute(Duel duel)
        {
            var battlefield = duel.Battlefield;
            var slot = battlefield.FindSlot(cardId);
            if (slot == null)
                return;

            var character = slot.GetCharacter();
            if (isSet)
            {
                character.SetFlag(characterFlag);
            }
            else
            {
                character.UnsetFlag(characterFlag);
            }
        }

        #endregion
    }
}
