/*
 * Removes one flag from a character found by card id through Character.RemoveFlag; if no character
 * with that id is on the battlefield, Execute does nothing.
 */
using EvtaRel.Data;
using Newtonsoft.Json;

namespace EvtaRel.Duel.Execution
{
    class ResetCharacterFlag : ExecutionBase
    {
        [JsonProperty]
        private readonly int cardId;

        [JsonProperty]
        private readonly CharacterFlag flag;

        [JsonConstructor]
        public ResetCharacterFlag(int cardId, CharacterFlag flag)
        {
            this.cardId = cardId;
            this.flag = flag;
        }

        public override void Execute(Duel duel)
        {
            Battlefield battlefield = duel.Battlefield;
            var character = battlefield.FindCharacter(cardId);
            if(character != null)
            {
                // Calls RemoveFlag, whereas UnsetCharacterFlag calls UnsetFlag on the same kind of
                // target.
                character.RemoveFlag(flag);
            }
        }
    }
}
