/*
 * Execution that clears the recruit option held by the AI player with the stored number. Execute
 * finds that AI player through Duel.GetAIPlayer and calls ClearRecruitOption, changing nothing
 * else.
 */
using EvtaRel.Duel.AI;
using Newtonsoft.Json;

namespace EvtaRel.Duel.Execution
{
    internal class ClearAIRecruitOption : ExecutionBase
    {
        [JsonProperty]
        private readonly PlayerNo aiPlayerNo;

        [JsonConstructor]
        public ClearAIRecruitOption(PlayerNo aiPlayerNo)
        {
            this.aiPlayerNo = aiPlayerNo;
        }

        public override void Execute(Duel duel)
        {
            AIPlayer aiPlayer = duel.GetAIPlayer(this.aiPlayerNo);
            aiPlayer.ClearRecruitOption();
        }
    } // class
} // namespace
