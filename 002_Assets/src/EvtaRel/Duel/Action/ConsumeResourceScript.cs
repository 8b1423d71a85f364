/*
 * Debug action that subtracts a fixed amount from a player's resources.
 */
using System.Collections.Generic;
using EvtaRel.Duel.Execution;
using Newtonsoft.Json;
using Sirenix.OdinInspector;

namespace EvtaRel.Duel.Action
{
	public class ConsumeResourceScript : DuelActionBase
	{
		[JsonProperty]
		private readonly int consumeResourceCount;

		public ConsumeResourceScript(PlayerNo playerNo, int consumeResourceCount) : base(playerNo)
		{
			this.consumeResourceCount = consumeResourceCount;
		}

		public override bool Validate(Duel duel)
		{
            var player = duel.GetPlayer(this.playerNo);
			// The resource check runs before the debug check, so insufficient resources reject the
			// action even when debugging is allowed.
			if (player.ResourceCount < consumeResourceCount)
			{
				return false;
			}

			return duel.IsDebugUsable;
		}

		public override List<IExecution> Process(Duel duel)
		{
			var executions = new List<IExecution>();

			var player = duel.GetPlayer(this.playerNo);
			var targetResourceCount = player.ResourceCount - this.consumeResourceCount;
			// The change is passed as the positive amount consumed. For example, 5 resources minus
			// 3 gives a target of 2 with a change of 3, whereas AddResourceScript passes new minus
			// old.
			executions.Add(new SetPlayerResourceCount(this.playerNo, targetResourceCount, this.consumeResourceCount, -1, false));

			return executions;
		}
	}
}
