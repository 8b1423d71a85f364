/*
 * An action that always validates. Processing it yields exactly one ServerPVEExecutionProcessed
 * for its player and makes no other change.
 */
using System;
using System.Collections.Generic;
using EvtaRel.Data;
using EvtaRel.Duel.Execution;

namespace EvtaRel.Duel.Action
{
	internal class DuelActionWaitExecutionProcessed : DuelActionBase
	{
		public DuelActionWaitExecutionProcessed(PlayerNo playerNo) : base(playerNo) { }

		public override bool Validate(Duel duel)
		{
			return true;
		}

		public override List<IExecution> Process(Duel duel)
		{
			var result = new List<IExecution>();
			result.Add(new ServerPVEExecutionProcessed(playerNo));
			return result;
		}
	}
}
