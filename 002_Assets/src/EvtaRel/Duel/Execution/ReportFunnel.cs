/*
 * Carries a funnel info string as serialized data. Its Execute override leaves the duel untouched.
 */
using Newtonsoft.Json;

namespace EvtaRel.Duel.Execution
{
    class ReportFunnel : ExecutionBase
    {
        [JsonProperty]
        public readonly string FunnelInfo;

        public ReportFunnel(string funnelInfo)
        {
            FunnelInfo = funnelInfo;
        }

        public override void Execute(Duel duel)
        {
        }
    }
}
