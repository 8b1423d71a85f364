/*
 * Stores an attack outcome and the knocked-out player number on the character in a card's slot.
 * For a result that is not yet checked, has an attacker id, and whose attacker is controlled by a
 * player, it also counts the outcome in that player's records. Execute returns early at the first
 * of these tests that fails, or when no slot holds the card.
 */
using System;
using Newtonsoft.Json;

namespace EvtaRel.Duel.Execution
{
    public class SetCharacterAttackedResult : ExecutionBase
    {
        [JsonProperty]
        private readonly int cardId;
        [JsonProperty]
        private readonly CharacterAttackedResult attackedResult;
        [JsonProperty]
        private readonly PlayerNo? knockoutedPlayerNo;

        [JsonConstructor]
        public SetCharacterAttackedResult(int cardId, CharacterAttackedResult attackedResult, PlayerNo? knockoutedPlayerNo)
        {
            this.cardId = cardId;
            this.attackedResult = attackedResult;
            this.knockoutedPlayerNo = knockoutedPlayerNo;
        }

        #region Implementation of IExecution
        public override void Execute(Duel duel)
        {
            var slot = duel.Battlefield.FindSlot(this.cardId);
            if (slot == null)
                return;
                
            var character = slot.GetCharacter();
            character.AttackedResult = this.attackedResult;
            character.KnockoutedPlayerNo = this.knockoutedPlayerNo;

            // The result and knockout owner are already written at this point, so they are stored
            // even when no record is counted.
            if (this.attackedResult.IsChecked)
                return;

            if (!this.attackedResult.AttackerId.HasValue)
                return;

            var controller = duel.GetController(this.attackedResult.AttackerId.Value);
            if (!controller.IsPlayer())
                return; 

            var player = duel.GetPlayer(controller);
            // The record key is the enum name of the result's Type, produced by ToString, and each
            // passing execution adds exactly 1 under ObjectiveType.AttackCharacter.
            player.Records.Increase(ObjectiveType.AttackCharacter, this.attackedResult.Type.ToString(), 1);
        }
        #endregion
    }
}
