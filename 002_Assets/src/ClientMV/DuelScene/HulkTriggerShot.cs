/*
 * Plays a start effect on the source and an attack-around message toward the targets, both at the
 * current time, then advances by the trigger duration.
 */
using System.Collections.Generic;
using EvtaRel.Duel;
using ClientMV.Data;
using ClientMV.Presentation;

namespace ClientMV.DuelScene
{
	public class HulkMaestroAttackAroundTriggerShot : TriggerShotBase
	{
		public HulkMaestroAttackAroundTriggerShot(TriggerPresentationData trigger, Slot from, List<Slot> targets)
			: base(trigger)
		{
			messages.Add(duration, new TriggerStartEffect { From = from, Trigger = trigger });
			messages.Add(duration, new HulkMaestroAttackAroundTriggerMessage { Trigger = trigger, From = from, Targets = targets });
			duration += trigger.Duration;
		}
	}
}
