/*
 * Sets the recruit count of the AI player with the given player number when executed. The AI
 * player is fetched from the duel at execution time, so the value lands on whichever AIPlayer the
 * duel holds then.
 */
using Newtonsoft.Json;
using Newtonsoft.Json.Converters;

namespace EvtaRel.Duel.Execution
{
    class SetAIRecruitCount : ExecutionBase
    {
        [JsonProperty(ItemConverterType = typeof(StringEnumConverter))]
        readonly private PlayerNo aiPlayerNo;
        [JsonProperty]
        readonly private int recruitCount;

        [JsonConstructor]
        public SetAIRecruitCount(PlayerNo aiPlayerNo, int recruitCount)
        {
            this.aiPlayerNo = aiPlayerNo;
            this.recruitCount = recruitCount;
        }

        public override void Execute(Duel duel)
        {
            AI.AIPlayer aiPlayer = duel.GetAIPlayer(aiPlayerNo);
            aiPlayer.SetRecruitCount(recruitCount);
        }
    }
}
