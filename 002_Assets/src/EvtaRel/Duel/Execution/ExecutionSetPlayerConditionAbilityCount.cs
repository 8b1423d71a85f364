/*
 * Execution that overwrites the AbilityCount of one player condition, found by id, with an
 * absolute value computed when the execution was built.
 */
using Newtonsoft.Json;

namespace EvtaRel.Duel.Execution
{
    public class SetPlayerConditionAbilityCount : ExecutionBase
    {
        [JsonProperty] private readonly PlayerNo playerNo;
        [JsonProperty] private readonly int conditionId;
        [JsonProperty] private readonly int abilityCount;

        public SetPlayerConditionAbilityCount(PlayerNo playerNo, int conditionId, int abilityCount)
        {
            this.playerNo = playerNo;
            this.conditionId = conditionId;
            this.abilityCount = abilityCount;
        }


        public override void Execute(Duel duel)
        {
            var condition = duel.GetPlayer(playerNo).FindConditionById(conditionId);
            // A null result, or a condition that is not a ProcessPlayerCondition, fails the
            // pattern match and leaves the duel unchanged.
            if (condition is ProcessPlayerCondition playerPlayerCondition)
            {
                playerPlayerCondition.AbilityCount = abilityCount;
            }
        }
    }
}
