/*
 * Debug action that drops each resource listed in the duel's InfinityFieldResource map. It runs a
 * DropCosmicCubeScript for every key, on behalf of the local player, and collects that script's
 * executions.
 */
using EvtaRel.Duel.Execution;
using System.Collections.Generic;

namespace EvtaRel.Duel.Action
{
    public class SetInfinityFieldResourceScript : DuelActionBase
    {
        public SetInfinityFieldResourceScript(PlayerNo playerNo) : base(playerNo)
        {
        }

        public override bool Validate(Duel duel)
        {
            return duel.IsDebugUsable;
        }

        public override List<IExecution> Process(Duel duel)
        {
            var executions = new List<IExecution>();

            var fieldResource = duel.InfinityFieldResource;
            // A null map yields no executions.
            if (fieldResource != null)
            {
                foreach (var key in fieldResource.Keys)
                {
                    var dropCosmicCubeScript = new DropCosmicCubeScript(duel.MyPlayerNo, key, fieldResource[key]);
                    // Each drop is validated against the duel as it stands during this Process
                    // call, and keys that fail validation are skipped without error.
                    if (dropCosmicCubeScript.Validate(duel))
                    {
                        executions.AddRange(dropCosmicCubeScript.Process(duel));
                    }
                }
            }

            return executions;
        }
    }
}
