/*
 * Debug action that appends the executions DuelCalculator.CreateDropCosmicCubeExecutions builds
 * for this action's player and count, and adds nothing after them.
 */
using System.Collections.Generic;
using EvtaRel.Duel.Execution;
using Newtonsoft.Json;

namespace EvtaRel.Duel.Action
{
    public class InitCosmicCubeScript : DuelActionBase
    {

        [JsonProperty] private readonly int count;

        /// <summary>
        /// count defaults to 2 and is passed to the calculator unchanged.
        /// </summary>
        public InitCosmicCubeScript(PlayerNo playerNo, int count = 2) : base(playerNo)
        {
            this.count = count;
        }

        public override bool Validate(Duel duel)
        {
            return duel.IsDebugUsable;
        }

        public override List<IExecution> Process(Duel duel)
        {
            var ret = new List<IExecution>();

            ret.AddRange(DuelCalculator.CreateDropCosmicCubeExecutions(duel, playerNo, count));
    
            return ret;
        }
    }
}
