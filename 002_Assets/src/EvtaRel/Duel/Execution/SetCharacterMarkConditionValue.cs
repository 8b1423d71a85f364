/*
 * Overwrites the current count of a character mark area condition with a fixed value. The
 * condition is looked up by id and changed only when its SourceId equals the stored source id.
 */
using Newtonsoft.Json;

namespace EvtaRel.Duel.Execution {
    public class SetCharacterMarkConditionValue : ExecutionBase {
        [JsonProperty]
        readonly int sourceId;
        [JsonProperty]
        readonly int conditionId;
        [JsonProperty]
        readonly int count;

        public SetCharacterMarkConditionValue(int sourceId, int conditionId, int count) {
            this.sourceId = sourceId;
            this.conditionId = conditionId;
            this.count = count;
        }
        public override void Execute(Duel duel) {
            EvtaRel.AreaCondition ac = duel.Battlefield.FindAreaConditionByConditionId(conditionId);
            // The source check and the type test both guard the write. Any other source or
            // condition type leaves CurrentCount as it was.
            if (ac.SourceId == sourceId) {
                EvtaRel.CharacterMarkCondition cmc = ac as EvtaRel.CharacterMarkCondition;
                if (cmc != null) {
                    cmc.CurrentCount = count;
                }
            }
        }
    }
}
