/*
 * Debug action that adds resources to a player, optionally capped at the player's maximum.
 */
using System.Collections.Generic;
using EvtaRel.Duel.Execution;
using Newtonsoft.Json;
using Sirenix.OdinInspector;

namespace EvtaRel.Duel.Action
{
	public class AddResourceScript : DuelActionBase
	{
		[JsonProperty]
		private readonly int additionalResourceCount;

		[JsonProperty]
		private readonly bool clamp;

        public AddResourceScript(PlayerNo playerNo, int additionalResourceCount_, bool clamp_) : base(playerNo)
		{
			this.additionalResourceCount = additionalResourceCount_;
			this.clamp = clamp_;
		}

		public override bool Validate(Duel duel)
		{
			return duel.IsDebugUsable;
		}

		public override List<IExecution> Process(Duel duel)
		{
			var executions = new List<IExecution>();

			var player = duel.GetPlayer(this.playerNo);
			// There is no lower bound, so a negative additionalResourceCount can push the total
			// below zero.
			var newResourceCount = player.ResourceCount + this.additionalResourceCount;
			if (this.clamp)
			{
				newResourceCount = System.Math.Min(newResourceCount, player.MaxResourceCount);
			}
			// The third argument is the change actually applied, not the requested amount. For
			// example, with 8 resources, +5 and a cap of 10, the target is 10 and the change is 2.
			executions.Add(new SetPlayerResourceCount(this.playerNo, newResourceCount, newResourceCount - player.ResourceCount, -1, false));

			return executions;
		}
	}
}
