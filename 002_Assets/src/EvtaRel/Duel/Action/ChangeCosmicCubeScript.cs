using System;
using System.Collections.Generic;
using EvtaRel.Duel.Execution;
using Melvezo;
using Newtonsoft.Json;
using Sirenix.OdinInspector;

namespace EvtaRel.Duel.Action
{
	/// <summary>
	/// Debug action that sets the shard count of the cosmic cube condition on one slot, creating or
	/// removing the condition as needed.
	/// </summary>
	public class ChangeCosmicCubeScript : DuelActionBase
	{
		[JsonProperty]
		private readonly SlotEnum slotEnum;

		[JsonProperty]
		private readonly int shardCount;

		public ChangeCosmicCubeScript(PlayerNo playerNo, SlotEnum slotEnum_, int shardCount_) : base(playerNo)
		{
			this.slotEnum = slotEnum_;
			this.shardCount = shardCount_;
		}

		public override bool Validate(Duel duel)
		{
			return duel.IsDebugUsable;
		}

		public override List<IExecution> Process(Duel duel)
		{
			var executions = new List<IExecution>();

			var targetSlot = duel.Battlefield.GetSlot(this.slotEnum);
			var targetCondition = targetSlot.GetResourceCondition();
			if (targetCondition != null)
			{
				// A count of zero removes the existing condition and drops its previous ShardCount
				// as Destroyed.
				if (this.shardCount == 0)
				{
					executions.Add(new RemoveSlotCondition(this.slotEnum, targetCondition.ConditionId));
					executions.Add(new DropCosmicCube(this.slotEnum, targetCondition.ShardCount, DropCosmicCube.CubeState.Destroyed, false));
				}
				else
				{
					// Any nonzero count, negative ones included, takes this branch and overwrites
					// the existing count.
					executions.Add(new SetCosmicCubeConditionCount(this.slotEnum, targetCondition.ConditionId, this.shardCount, true));
				}
			}
			else if (this.shardCount > 0)
			{
				var conditionId = duel.GetNextConditionId();
				var condition = new CosmicCubeCondition(-1, conditionId, this.shardCount, true, DropCosmicCube.CubeState.Dropped);
				var setCondition = new SetSlotCondition(this.slotEnum, condition);
				// SetSlotCondition is queued before the condition's own ProcessAddCondition
				// executions.
				executions.Add(setCondition);
				executions.AddRange(condition.ProcessAddCondition(duel, this.slotEnum));
			}

			return executions;
		}
	}
}
