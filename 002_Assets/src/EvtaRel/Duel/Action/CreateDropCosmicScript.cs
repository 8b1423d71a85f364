/*
 * Debug action that appends the executions DuelCalculator.CreateDropCosmicCubeExecutions builds
 * for count cubes, then resets the resource turn to 1.
 */
using System.Collections.Generic;
using EvtaRel.Duel.Execution;
using Newtonsoft.Json;

namespace EvtaRel.Duel.Action
{
    public class CreateDropCosmicScript : DuelActionBase
    {

        [JsonProperty] private readonly int count;

        public CreateDropCosmicScript(PlayerNo playerNo, int count) : base(playerNo)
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

            // Passes duel.MyPlayerNo, not this action's playerNo, as the player argument.
            ret.AddRange(DuelCalculator.CreateDropCosmicCubeExecutions(duel, duel.MyPlayerNo, count));
            // Queued after the cube executions, so it comes after them in the list.
            ret.Add(new SetResourceTurn(1));
    
            return ret;
        }
    }
}
