/*
 * Clears one flag on a character found by card id through Character.UnsetFlag; when no character
 * has that id, Execute does nothing.
 */
using Newtonsoft.Json;
using UnityEngine;

namespace EvtaRel.Duel.Execution
{
    class UnsetCharacterFlag : ExecutionBase
    {
        [JsonProperty]
        private readonly int cardId;

        [JsonProperty]
        private readonly CharacterFlag flag;

        [JsonConstructor]
        public UnsetCharacterFlag(int cardId, CharacterFlag flag)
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
                character.UnsetFlag(flag);
            }
        }
    }
}
