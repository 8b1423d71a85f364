/*
 * Replaces the base attack of a battlefield character, found by card id, through SetBaseAttack. If
 * no character with that id is on the battlefield, Execute returns without any change.
 */
using Newtonsoft.Json;

namespace EvtaRel.Duel.Execution
{
    public class SetCharacterBaseAtk : ExecutionBase
    {
        [JsonProperty] public readonly int CardId;
        [JsonProperty] public readonly int BaseAtk;

        [JsonConstructor]
        public SetCharacterBaseAtk(int cardId, int baseAtk)
        {
            this.CardId = cardId;
            this.BaseAtk = baseAtk;
        }

        #region Implementation of IExecution

        public override void Execute(Duel duel)
        {
            Character character = duel.Battlefield.FindCharacter(this.CardId);

            if (character == null)
                return;

            character.SetBaseAttack(BaseAtk);
        }

        #endregion
    }
}
