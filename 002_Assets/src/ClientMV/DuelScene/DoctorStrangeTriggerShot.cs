/*
 * Presents a trigger that removes targets and then sets slots. It queues a start effect and one
 * message listing the touched slots and their resource counts read from the duel. It then replays
 * the child executions of disappearList and appearList, in that order, through Merge. Each merge
 * starts where the previous one left off.
 */
using System.Collections.Generic;
using ClientMV.Data;
using ClientMV.Presentation;
using ClientMV.UI;
using EvtaRel.Data;
using EvtaRel.Duel.Execution;
using Melvezo;

namespace ClientMV.DuelScene
{
	//博士：史壯
	public class DoctorStrangeTriggerMessage: TriggerPresentationMessageBase
	{
	    public HashSet<Slot> InTargets;
		/// <summary>
		/// Maps a board slot to the resource its duel slot holds. Only SetSlotCondition entries
		/// whose resource is above zero are added.
		/// </summary>
		public Dictionary<Slot, int> OutTargets;
    }
    //博士 消逝對手一個所有區域的士兵，再生拿回該兵所在的區域原材料捨棄。
	public class DoctorStrangeTriggerShot : UnrolledShotBase
	{
		public DoctorStrangeTriggerShot(TriggerPresentationData trigger, Slot from, List<Slot> targets, List<IExecution> disappearList, List<IExecution> appearList, EvtaRel.Duel.Duel duel) : base(trigger)
		{
			var misc = trigger.TriggerTiming;
			var battlefieldModule = Melvezo.GameSystem.FindModule<BattlefieldModule>();
			messages.Add(duration, new TriggerStartEffect
			{
				From = from,
				Trigger = trigger
			});
			var touchResult = new HashSet<Slot>();
			var exResult = new Dictionary<Slot, int>();
			foreach (var target in targets)
			{
				touchResult.Add(target);
			}
			foreach (var appear in appearList)
			{
				if (appear is SetSlotCondition setSlot)
				{
					var resource = duel.Battlefield.GetSlot(setSlot.SlotEnum).GetResource();
					if (resource > 0)
					{
						Slot slot = battlefieldModule.GetSlot(setSlot.SlotEnum);
						exResult.AddOrUpdate(slot, resource);
					}
				}
			}
			messages.Add(duration, new DoctorStrangeTriggerMessage
			{
				Trigger = trigger,
				From = from,
				InTargets = touchResult,
				OutTargets = exResult
			});
			duration += misc["SlotEndTime"];

			foreach (var executionChild in disappearList)
			{
				duration = Merge(executionChild, duel, duration);
			}

			// With Duration 2.0 and SlotEndTime 0.5 this adds 2.3, so the appear phase starts
			// Duration + 0.8 after the message plus whatever time the disappear merges took.
			duration += (trigger.Duration + 0.8f) - misc["SlotEndTime"];

			foreach (var executionChild in appearList)
			{
				duration = Merge(executionChild, duel, duration);
			}
		}
	}
}
