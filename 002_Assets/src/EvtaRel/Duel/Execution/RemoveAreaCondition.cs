/*
 * Deletes one area condition from the battlefield by its ConditionId when executed. Finding the
 * condition and handling an unknown id are left to Battlefield.RemoveAreaCondition.
 */
using Newtonsoft.Json;

namespace EvtaRel.Duel.Execution
{
    /// <summary>
    /// 전장에서 영역 상태를 지운다.
    /// </summary>
    public class RemoveAreaCondition : ExecutionBase
    {
        [JsonProperty]
        public readonly int ConditionId;

        [JsonConstructor]
        public RemoveAreaCondition(int conditionId)
        {
            ConditionId = conditionId;
        }

        public override void Execute(Duel duel)
        {
            duel.Battlefield.RemoveAreaCondition(ConditionId);
        }
    }
}
