/*
 * Sets a battlefield character's attack to the given value through SetAttack, after finding the
 * character by card id. If no character with that id is on the battlefield, Execute returns and
 * changes nothing.
 */
using Newtonsoft.Json;

namespace EvtaRel.Duel.Execution
{
    public class SetCharacterAtk : ExecutionBase
    {
        [JsonProperty] public readonly int CardId;
        [JsonProperty] public readonly int Atk;
        /// <summary>
        /// Null when the constructor's third argument is omitted.
        /// </summary>
        [JsonProperty] public readonly int? ModifiedAtk;

        [JsonConstructor]
        public SetCharacterAtk(int cardId, int atk, int? modifeidAtk = null)
        {
            this.CardId = cardId;
            this.Atk = atk;
            this.ModifiedAtk = modifeidAtk;
        }

        #region Implementation of IExecution

        public override void Execute(Duel duel)
        {
            Character character = duel.Battlefield.FindCharacter(this.CardId);
            if (character == null)
                return;

            character.SetAttack(this.Atk);
        }

        #endregion
    }
}
