/*
 * On execution, copies the stored integer into the duel's AIPanelty, overwriting any earlier
 * value.
 */
using Newtonsoft.Json;

namespace EvtaRel.Duel.Execution
{
    class SetAIPanelty : ExecutionBase
    {
        [JsonProperty]
        readonly private int AIPanelty;

        [JsonConstructor]
        public SetAIPanelty(int aiPanelty)
        {
            AIPanelty = aiPanelty;
        }

        public override void Execute(Duel duel)
        {
            duel.AIPanelty = AIPanelty;
        }
    }
}
