/*
 * Debug action that wraps its serialized debugString in a single DebugOutScript execution from the
 * Execution namespace.
 */
using System.Collections.Generic;
using EvtaRel.Duel.Execution;
using Newtonsoft.Json;

namespace EvtaRel.Duel.Action
{
    public class DebugOutScript : DuelActionBase
    {

        /// <summary>
        /// Public and not readonly, unlike most serialized fields here, so it can be changed after
        /// construction.
        /// </summary>
        [JsonProperty] public string debugString;

        public DebugOutScript(PlayerNo playerNo, string debugString) : base(playerNo)
        {
            this.debugString = debugString;
        }

        public override bool Validate(Duel duel)
        {
            return duel.IsDebugUsable;
        }

        public override List<IExecution> Process(Duel duel)
        {
            var ret = new List<IExecution>();

            // Qualified because the action and execution types share a name; the string is passed
            // on unchanged, including null.
            ret.Add(new EvtaRel.Duel.Execution.DebugOutScript(debugString));

            return ret;
        }
    }
}
