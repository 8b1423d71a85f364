/*
 * Debug action that locks or unlocks a slot so that its lock state matches the requested value.
 */
using System.Collections.Generic;
using EvtaRel.Duel.Execution;
using Newtonsoft.Json;
using Sirenix.OdinInspector;

namespace EvtaRel.Duel.Action
{
	public class ChangeSlotLockScript : DuelActionBase
	{
		[JsonProperty]
		private readonly SlotEnum slotEnum;

		[JsonProperty]
		private readonly bool locked;

		public ChangeSlotLockScript(PlayerNo playerNo, SlotEnum slotEnum_, bool locked_) : base(playerNo)
		{
			this.slotEnum = slotEnum_;
			this.locked = locked_;
		}

		public override bool Validate(Duel duel)
		{
			return duel.IsDebugUsable;
		}

		public override List<IExecution> Process(Duel duel)
		{
			var executions = new List<IExecution>();

			var targetSlot = duel.Battlefield.GetSlot(this.slotEnum);
			// If the slot is already in the requested state, nothing is queued, so repeating the
			// action has no effect.
			if (targetSlot.IsLocked() == this.locked)
			{
				return executions;
			}

			if (this.locked)
			{
				// The -1 is passed through to CreateLockSlotExecution as it stands.
				executions.AddRange(DuelCalculator.CreateLockSlotExecution(duel, -1, targetSlot.SlotEnum));
			}
			else
			{
				// Unlocking removes every LockSlotCondition on the slot, so a slot holding several
				// lock conditions ends up with none.
				targetSlot.ForeachSlotCondition(slotCondition =>
				{
					var lockCondition = slotCondition as LockSlotCondition;
					if (lockCondition != null)
					{
						executions.AddRange(SlotConditionFactory.CreateRemoveSlotConditionExecutions(duel, targetSlot.SlotEnum, lockCondition.ConditionId));
					}
				});
			}

			return executions;
		}
	}
}
