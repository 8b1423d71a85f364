/*
 * An execution that sets the processed flag on one player's condition, looked up by id. All three
 * fields are JSON properties, and the constructor is the only place they are set.
 */
using EvtaRel.Duel.Action;
using EvtaRel.Duel.Execution;
using Newtonsoft.Json;

namespace EvtaRel.Duel.Execution
{
    public class SetPlayerConditionProcessed : ExecutionBase
    {
        [JsonProperty] private readonly PlayerNo playerNo;
        [JsonProperty] private readonly int conditionId;
        [JsonProperty] private readonly bool isProcessed;

        public SetPlayerConditionProcessed(PlayerNo playerNo, int conditionId, bool isProcessed)
        {
            this.playerNo = playerNo;
            this.conditionId = conditionId;
            this.isProcessed = isProcessed;
        }

        public override void Execute(Duel duel)
        {
            // If no condition has this id, or the one found is not a ProcessPlayerCondition,
            // Execute changes nothing.
            if (duel.GetPlayer(playerNo).FindConditionById(conditionId) is ProcessPlayerCondition condition)
            {
                condition.ConditionProcessed = isProcessed;
            }
        }
    }
}
