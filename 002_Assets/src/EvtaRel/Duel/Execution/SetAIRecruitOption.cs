/*
 * Adds one recruit option to a player's AI: Execute fetches the AI player from the duel and passes
 * the serialized option to AddRecruitOption. Each execution makes one more AddRecruitOption call
 * rather than assigning a field.
 */
using Newtonsoft.Json;

namespace EvtaRel.Duel.Execution
{
    internal class SetAIRecruitOption : ExecutionBase
    {
        [JsonProperty]
        private readonly PlayerNo aiPlayerNo;
        [JsonProperty]
        private readonly EvtaRel.Duel.AI.AIRecruitOption option;

        [JsonConstructor]
        public SetAIRecruitOption(PlayerNo aiPlayerNo, EvtaRel.Duel.AI.AIRecruitOption option)
        {
            this.aiPlayerNo = aiPlayerNo;
            this.option = option;
        }

        public override void Execute(Duel duel)
        {
            var aiPlayer = duel.GetAIPlayer(this.aiPlayerNo);
            aiPlayer.AddRecruitOption(option);
        }
    }
}
