/*
 * Switches the AbilityActivated state of a battlefield character's
 * ImmortalWhileAbilityActivatedCondition on or off. The character is found by source id.
 */
using Newtonsoft.Json;

namespace EvtaRel.Duel.Execution {
    public class SetImmortalWhileAbilityActivatedValue : ExecutionBase {

        [JsonProperty]
        readonly int sourceId;
        [JsonProperty]
        readonly bool isActivated;

        public SetImmortalWhileAbilityActivatedValue(int sourceId, bool isActivated) {
            this.sourceId = sourceId;
            this.isActivated = isActivated;
        }

        public override void Execute(Duel duel) {
            var character = duel.Battlefield.FindCharacter(sourceId);
            // A source id with no character on the battlefield makes Execute a no-op.
            if (character != null) {
                var condition = character.GetCondition<ImmortalWhileAbilityActivatedCondition>();
                condition.AbilityActivated = isActivated;
            }
        }
    }
}
