/*
 * Plays the Proxima trigger on the combat shot base. The start effect and the Proxima message are
 * queued at the current time. The shot then advances only by AttackStartTime, not by the full
 * trigger duration. It supplies character combat data to the base class.
 */
using ClientMV.Data;
using System.Collections.Generic;
using ClientMV.Presentation;
using EvtaRel;
using EvtaRel.Duel.Execution;

namespace ClientMV.DuelScene
{
	public class ProximaTriggerShot : CombatTriggerShotBase
	{
		public ProximaTriggerShot(TriggerPresentationData trigger, Slot from, List<Slot> targets) : base(trigger, from, targets, true)
		{
			messages.Add(duration, new TriggerStartEffect()
			{
				From = from,
				Trigger = trigger,
			});

			messages.Add(duration, new ProximaTriggerMessage
			{
				From = from,
				Targets = targets,
				Trigger = trigger
			});
			duration += trigger.TriggerTiming["AttackStartTime"];
		}

		protected override CombatPresentationData GetCombatPresentationData()
		{
			return GetData(CombatDataType.Character);
		}
	}
}
