/*
 * Debug action for the neutral side that adds a LeaderDamageWhenCharacterLeave area condition with
 * the given factor.
 */
using System.Collections.Generic;
using EvtaRel.Duel.Execution;
using Newtonsoft.Json;
using Sirenix.OdinInspector;

namespace EvtaRel.Duel.Action
{
	public class AddLeaderDamageWhenCharacterLeaveScript : DuelActionBase
	{
		[JsonProperty]
		private readonly float factor;

		public AddLeaderDamageWhenCharacterLeaveScript(float factor_)
			: base(PlayerNo.Neutral)
		{
            this.factor = factor_;
		}

		public override bool Validate(Duel duel)
		{
			return duel.IsDebugUsable;
		}

        public override List<IExecution> Process(Duel duel)
		{
			var executions = new List<IExecution>();

			// The condition gets a fresh id from the duel, an empty slot list and a null fourth
			// argument. The executions from its own ProcessAddCondition are queued before
			// SetAreaCondition registers it.
			var condition = new LeaderDamageWhenCharacterLeave(-1, duel.GetNextConditionId(), new List<SlotEnum>(), null, this.factor);
			executions.AddRange(condition.ProcessAddCondition(duel));

			executions.Add(new SetAreaCondition(condition));

			return executions;
		}
	}
}
