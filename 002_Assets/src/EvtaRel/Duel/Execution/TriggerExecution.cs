/*
 * Groups the executions caused by one triggered card effect. Execute runs the nested executions in
 * list order against the same duel, then passes itself to Duel.CountScore once all of them have
 * been applied, so scoring sees the state after the whole effect. The source card, trigger and
 * action types, targets, last positions, player and battle-log flag are serialized data that
 * Execute does not read.
 */
using System.Collections.Generic;
using EvtaRel.Data;
using Newtonsoft.Json;
namespace EvtaRel.Duel.Execution
{
    public class TriggerExecution : ExecutionBase
    {
        [JsonProperty]
        public readonly int SourceCardId;

        [JsonProperty]
        public readonly string SourceCardName;

        [JsonProperty]
        public readonly TriggerType TriggerType;

        [JsonProperty]
        public readonly ActionType ActionType;

        [JsonProperty]
        public readonly List<TargetInfo> Targets;

        [JsonProperty]
        public readonly Dictionary<int, SlotEnum> LastPosition;

        [JsonProperty]
        public readonly PlayerNo PlayerNo;

        [JsonProperty]
        public readonly bool HasBattleLog;

        [JsonProperty]
        public List<IExecution> Executions;

        /// <summary>
        /// Callers that omit hasBattleLog get true.
        /// </summary>
        [JsonConstructor]
        public TriggerExecution(int sourceCardId, string sourceCardName, TriggerType triggerType, ActionType actionType, List<TargetInfo> targets, Dictionary<int, SlotEnum> lastPosition, List<IExecution> executions, PlayerNo playerNo, bool hasBattleLog = true)
        {
            this.SourceCardId = sourceCardId;
            this.SourceCardName = sourceCardName;
            this.TriggerType = triggerType;
            this.ActionType = actionType;
            this.Targets = targets;
            this.LastPosition = lastPosition;
            this.Executions = executions;
            this.PlayerNo = playerNo;
            this.HasBattleLog = hasBattleLog;
        }

        public override void Execute(Duel duel)
        {
            // Executions must not be null; an empty list goes straight to scoring.
            foreach (var execution in Executions)
            {
                execution.Execute(duel);
            }

            duel.CountScore(this);
        }
    }
}
