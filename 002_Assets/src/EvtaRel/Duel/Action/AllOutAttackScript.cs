/*
 * Debug action that triggers an all-out attack by delegating to AllOutAttackAction once enough
 * slots match.
 */
using System.Collections.Generic;
using EvtaRel.Duel.Execution;
using Melvezo;
using Sirenix.OdinInspector;

namespace EvtaRel.Duel.Action
{
	public class AllOutAttackScript : DuelActionBase
	{
		public AllOutAttackScript(PlayerNo playerNo) : base(playerNo)
		{
		}

		public override bool Validate(Duel duel)
		{
			if (!duel.IsDebugUsable)
			{
				return false;
			}

            // At least three matched slots are required. The three true flags are passed through
            // to GetMatchedSlots as they stand.
            var matchedSlots = DuelCalculator.GetMatchedSlots(duel, this.playerNo, true, true, true);
            if (matchedSlots.Count < 3)
		    {
		        return false;
		    }
            return true;
		}

        public override List<IExecution> Process(Duel duel)
		{
			var executions = new AllOutAttackAction(this.playerNo).Process(duel);
			return executions;
		}
	}
}
