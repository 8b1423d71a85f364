/*
 * Applies a heal by finding the card's battlefield slot and setting that character's HP to the
 * precomputed ResultHp. If no slot holds the card, Execute does nothing.
 */
using Newtonsoft.Json;

namespace EvtaRel.Duel.Execution {
    class SetCharacterHeal : ExecutionBase {
        [JsonConstructor]
        public SetCharacterHeal(int cardId, int resultHp, int healPoint) {
            this.CardId = cardId;
            this.ResultHp = resultHp;
            this.HealPoint = healPoint;
        }

        [JsonProperty]
        public readonly int CardId;

        [JsonProperty]
        public readonly int ResultHp;

        [JsonProperty]
        public readonly int HealPoint;

        public override void Execute(Duel duel) {
            var battlefield = duel.Battlefield;
            var slot = battlefield.FindSlot(this.CardId);
            if (slot != null) {
                var character = slot.GetCharacter();
                // Sets the absolute result rather than adding HealPoint, so running this twice
                // leaves the same HP.
                character.SetHP(this.ResultHp);
            }
        }
    }
}
