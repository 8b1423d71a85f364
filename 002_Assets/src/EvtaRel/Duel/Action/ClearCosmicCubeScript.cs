/*
 * Debug action that removes the cosmic cube condition from every slot that has one and drops its
 * shards as Destroyed.
 */
using System.Collections.Generic;
using EvtaRel.Duel.Execution;
using Newtonsoft.Json;
using Sirenix.OdinInspector;

namespace EvtaRel.Duel.Action
{
	public class ClearCosmicCubeScript : DuelActionBase
	{
		public ClearCosmicCubeScript(PlayerNo playerNo) : base(playerNo)
		{
		}

		public override bool Validate(Duel duel)
		{
			return duel.IsDebugUsable;
		}

		public override List<IExecution> Process(Duel duel)
		{
			var executions = new List<IExecution>();

			var slots = duel.Battlefield.GetSlots();
			foreach(var slot in slots.Values)
			{
				var condition = slot.GetResourceCondition();
				if (condition != null)
				{
					executions.Add(new RemoveSlotCondition(slot.SlotEnum, condition.ConditionId));
					// The removal and the drop are queued as a pair per slot. Slots without a
					// resource condition add nothing, so an empty board yields an empty list.
					executions.Add(new DropCosmicCube(slot.SlotEnum, condition.ShardCount, DropCosmicCube.CubeState.Destroyed, false));
				}
			}

			return executions;
		}
	}
}
