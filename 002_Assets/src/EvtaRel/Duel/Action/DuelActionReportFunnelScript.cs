/*
 * Emits a single ReportFunnel execution carrying the funnelInfo string unchanged.
 */
using System.Collections.Generic;
using EvtaRel.Duel.Execution;
using Newtonsoft.Json;

namespace EvtaRel.Duel.Action
{
	public class ReportFunnelScript : DuelActionBase
	{
        [JsonProperty] private readonly string funnelInfo;

        public ReportFunnelScript(PlayerNo playerNo, string funnelInfo) : base(playerNo)
        {
            this.funnelInfo = funnelInfo;
        }

		/// <summary>
		/// Unlike the debug actions around it, this makes no IsDebugUsable check, so it validates
		/// in any duel.
		/// </summary>
		public override bool Validate(Duel duel)
        {
            return true;
        }

        public override List<IExecution> Process(Duel duel)
        {
            var executions = new List<IExecution>();
            executions.Add(new ReportFunnel(funnelInfo));
            return executions;
        }
	}
}
