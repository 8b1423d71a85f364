/*
 * An action that always validates and wraps its funnelInfo string, unchanged, into a single
 * ReportFunnel execution.
 */
using System;
using System.Collections.Generic;
using Newtonsoft.Json;
using EvtaRel.Duel.Execution;

namespace EvtaRel.Duel.Action
{
    public class ReportFunnelAction : DuelActionBase
    {
        /// <summary>
        /// Although private, it is marked JsonProperty so that Json.NET serializes it with the
        /// action.
        /// </summary>
        [JsonProperty]
        private readonly string funnelInfo;

        public ReportFunnelAction(PlayerNo playerNo, string funnelInfo) : base(playerNo)
        {
            this.funnelInfo = funnelInfo;
        }

        public override bool Validate(Duel duel)
        {
            return true;
        }

        public override List<IExecution> Process(Duel duel)
        {
            List<IExecution> result = new List<IExecution>();
            result.Add(new ReportFunnel(funnelInfo));
            return result;
        }
    }
}
