/*
 * Hands a single condition id to the duel on execution. What registering means is left to
 * Duel.RegisterConditionId.
 */
using Newtonsoft.Json;
namespace EvtaRel.Duel.Execution
{
    public class RegisterConditionId : ExecutionBase
    {
        [JsonProperty]
        readonly private int conditionId;

        [JsonConstructor]
        public RegisterConditionId(int conditionId)
        {
            this.conditionId = conditionId;
        }

        public override void Execute(Duel duel)
        {
            duel.RegisterConditionId(conditionId);
        }
    }
}
