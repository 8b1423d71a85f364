/*
 * Execution that reports a changed condition on a source card, together with its targets and
 * status. As the existing comment says, Execute changes nothing. The JSON constructor always sets
 * TriggerType to ConditionChanged. The second constructor builds a new instance from an existing
 * one and adds a parameter dictionary.
 */
using System.Collections.Generic;
using EvtaRel.Data;
using Newtonsoft.Json;

namespace EvtaRel.Duel.Execution
{
    public class ConditionTriggerExecution : ExecutionBase
    {
        [JsonProperty]
        public readonly int? SourceCardId;

        [JsonProperty]
        public readonly int ConditionId;

        [JsonProperty]
        public readonly string SourceCardName;

        /// <summary>
        /// Set only in the constructor, and always to ConditionChanged there.
        /// </summary>
        [JsonProperty]
        public readonly TriggerType TriggerType;

        [JsonProperty]
        public readonly List<TargetInfo> Targets;

        [JsonProperty]
        public readonly ConditionStatus ConditionStatus;

        [JsonConstructor]
        public ConditionTriggerExecution(int? sourceCardId, int conditionId, string sourceCardName, List<TargetInfo> targets, ConditionStatus conditionStatus)
        {
            this.SourceCardId = sourceCardId;
            this.ConditionId = conditionId;
            this.SourceCardName = sourceCardName;
            this.TriggerType = TriggerType.ConditionChanged;
            this.Targets = targets;
            this.ConditionStatus = conditionStatus;
        }

        /// <summary>
        /// The JSON constructor does not assign this field; only the copying constructor sets it.
        /// </summary>
        [JsonProperty]
        public readonly Dictionary<string, string> Params;

        // 같은 상태 발동에 파라미터(ParamType 이름 → 값)를 붙인 복사본
        public ConditionTriggerExecution(ConditionTriggerExecution execution, Dictionary<string, string> parameters)
            : this(execution.SourceCardId, execution.ConditionId, execution.SourceCardName, execution.Targets, execution.ConditionStatus)
        {
            this.Params = parameters;
        }

        public override void Execute(Duel duel)
        {
            // tips BroadcastExecutionで通知するだけで処理は必要なし
        }
    }
} // namespace
