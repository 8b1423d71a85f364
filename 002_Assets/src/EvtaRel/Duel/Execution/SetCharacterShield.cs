/*
 * Applies a shield to the character in the slot that holds a card id, with the shield id and
 * amount taken from a ShieldResult.
 */
using Newtonsoft.Json;

namespace EvtaRel.Duel.Execution
{
    public class SetCharacterShield : ExecutionBase
    {
        [JsonProperty] public readonly int CardId;

        [JsonProperty] public readonly ShieldResult ShieldResult;

        [JsonConstructor]
        public SetCharacterShield(int cardId, ShieldResult shieldResult)
        {
            CardId = cardId;
            ShieldResult = shieldResult;
        }

        /// <summary>
        /// Passes ShieldId and ResultValue straight to SetShield. The slot is expected to hold a
        /// character, because GetCharacter's result is used without a check.
        /// </summary>
        public override void Execute(Duel duel)
        {
            Battlefield battlefield = duel.Battlefield;
            Slot slot = battlefield.FindSlot(CardId);
            Character targetCharacter = slot.GetCharacter();

            targetCharacter.SetShield(ShieldResult.ShieldId, ShieldResult.ResultValue);
        }
    }
}
