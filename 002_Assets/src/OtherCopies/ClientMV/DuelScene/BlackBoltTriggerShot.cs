/*
 * Schedules the hit blink and the trigger message at the same moment. It then waits HitStartTime
 * plus a fixed 0.1, so a HitStartTime of 0.8 adds 0.9.
 */
using EvtaRel.Data;
using ClientMV.Data;
using ClientMV.Presentation;
using System.Collections.Generic;

namespace ClientMV.DuelScene
{
	public class BlackBoltTriggerShot : TriggerShotBase
	{
		public BlackBoltTriggerShot(TriggerPresentationData trigger, Slot from, List<Slot> targets) : base(trigger)
		{
			var timing = trigger.TriggerTiming;
			messages.Add(duration, new TriggerStartEffect
			{
                From = from,
                HitBlinkList = targets,
                Trigger = trigger
			});
			messages.Add(duration, new BlackBoltTriggerMessage
			{
				From = from,
				Trigger = trigger,
				Targets = targets
			});
			duration += timing["HitStartTime"] + 0.1f;
		}
	}
}
