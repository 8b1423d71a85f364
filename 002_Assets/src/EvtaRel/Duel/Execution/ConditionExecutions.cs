/*
 * Two executions that write link values into character conditions. One sets a
 * DevilDinosaurCondition's IsLeaderDamage flag and its moongirl link; the other sets a
 * MoongirlCondition's devil dinosaur link. Each finds the character by card id and changes nothing
 * when that character lacks the expected condition. Leaving out the optional id stores null, which
 * clears the link.
 */
using Newtonsoft.Json;

namespace EvtaRel.Duel.Execution {
    public class SetDevilDinosaurConditionValue : ExecutionBase {
        [JsonProperty]
        private readonly int devilDinosaurId;

        [JsonProperty]
        private readonly bool isLeaderDamage;

        [JsonProperty]
        private readonly int? moongirlId;

        [JsonConstructor]
        public SetDevilDinosaurConditionValue(int devilDinosaurId, bool isLeaderDamage, int? moongirlId = null) {
            this.devilDinosaurId = devilDinosaurId;
            this.isLeaderDamage = isLeaderDamage;
            this.moongirlId = moongirlId;
        }

        public override void Execute(Duel duel) {
            var character = duel.Battlefield.FindCharacter(this.devilDinosaurId);
            var condition = character.GetCondition<DevilDinosaurCondition>();
            if (condition != null) {
                condition.IsLeaderDamage = this.isLeaderDamage;
                condition.MoongirlId = this.moongirlId;
            }
        }
    }

    public class SetMoongirlConditionValue : ExecutionBase {
        [JsonProperty]
        private readonly int moongirlId;

        [JsonProperty]
        private readonly int? devilDinosaurId;

        [JsonConstructor]
        public SetMoongirlConditionValue(int moongirlId, int? devilDinosaurId = null) {
            this.moongirlId = moongirlId;
            this.devilDinosaurId = devilDinosaurId;
        }

        public override void Execute(Duel duel) {
            var character = duel.Battlefield.FindCharacter(this.moongirlId);
            var condition = character.GetCondition<MoongirlCondition>();
            if (condition != null) {
                condition.DevilDinosaurId = this.devilDinosaurId;
            }
        }
    }
}
