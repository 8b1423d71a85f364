/*
 * Sits on a character produced by a transform and remembers the id of the card it came from.
 * Adding it marks the holder JustTransform. Removing it fires a Remove trigger and, unless the
 * original is a token, returns the original card to its owner's library with its knockout count
 * raised.
 */
using EvtaRel.Duel.Execution;
using System.Collections.Generic;
using Newtonsoft.Json;

namespace EvtaRel.Duel {
    // 트랜스폼한 대상 캐릭터에 달려있습니다.
    public class TransformCondition : Condition {
        public TransformCondition(int sourceCardId, int conditionId, int originalId)
            : base(sourceCardId, conditionId) {
            OriginalId = originalId;
        }

        [JsonProperty]
        public readonly int OriginalId;

        public override List<IExecution> ProcessAddCondition(Duel duel, int id) {
            var executions = new List<IExecution>();
            executions.Add(new SetCharacterFlag(id, CharacterFlag.JustTransform, true));
            return executions;
        }

        public override List<IExecution> ProcessRemoveCondition(Duel duel, int id) {
            var executions = new List<IExecution>();
            // condition remove 발동. 해당 condition에 의해 파생되는 효과 발동시키기 위함
            executions.Add(ConditionFactory.CreateConditionTriggerExecution(duel, SourceCardId, ConditionId, id, ConditionStatus.Remove));
            CardDesc desc = duel.FindCardDesc(OriginalId);
            // Tokens skip both steps. For example, an original with KnockoutCount 2 goes back to
            // the library with 3.
            if (!desc.IsToken) {
                executions.Add(new AddCardToLibrary(desc.Owner, desc.CardId));
                executions.Add(new SetCardKnockOutCount(desc.CardId, desc.KnockoutCount + 1)); // 수용된 생물은 기절수치 +1
            }
            return executions;
        }

        public override object Clone()
        {
            return new TransformCondition(SourceCardId, ConditionId, OriginalId);
        }
    }
}
