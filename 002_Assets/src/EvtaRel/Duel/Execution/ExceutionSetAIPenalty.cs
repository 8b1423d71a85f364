/*
 * Execution that stores a fixed AI penalty value in the duel's AIPanelty field; the private field
 * is marked for JSON so it is kept through serialization.
 */
using Newtonsoft.Json;

namespace EvtaRel.Duel.Execution
{
    internal class SetAIPenalty : ExecutionBase
    {
        [JsonProperty] private readonly int aiPenalty;

        [JsonConstructor]
        public SetAIPenalty(int aiPenalty)
        {
            this.aiPenalty = aiPenalty;
        }

        public override void Execute(Duel duel)
        {
            duel.AIPanelty = aiPenalty;
        }
    }
}
