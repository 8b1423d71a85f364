/*
 * Debug action, allowed only when the duel reports IsDebugUsable, that emits one execution of the
 * same-named Execution type for its player number.
 */
using System.Collections.Generic;
using EvtaRel.Duel.Execution;

namespace EvtaRel.Duel.Action
{
    public class CopyOpponentDeckScript : DuelActionBase
    {
        public CopyOpponentDeckScript(PlayerNo playerNo) : base(playerNo)
        {
        }

        public override bool Validate(Duel duel)
        {
            return duel.IsDebugUsable;
        }

        public override List<IExecution> Process(Duel duel)
        {
            var ret = new List<IExecution>();

            // The name is fully qualified because this action class has the same name as the
            // execution type.
            ret.Add(new EvtaRel.Duel.Execution.CopyOpponentDeckScript(playerNo));
            
            return ret;
        }
    }
}
