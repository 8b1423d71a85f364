/*
 * Queues a start effect that blinks the targets, together with the Corvus message, both at the
 * current time. The shot then advances by the trigger duration, so following shots start after it.
 */
using ClientMV.Data;
using System.Collections.Generic;
using ClientMV.Presentation;
using EvtaRel;
using EvtaRel.Duel.Execution;

namespace ClientMV.DuelScene
{
	public class CorvusTriggerShot : TriggerShotBase
	{
		public CorvusTriggerShot(TriggerPresentationData trigger, Slot from, List<Slot> targets) : base(trigger)
		{
			messages.Add(duration, new TriggerStartEffect
			{
				From = from,
				Trigger = trigger,
				HitBlinkList = targets,
			});
			messages.Add(duration, new CorvusTriggerMessage()
			{
				From = from,
				Trigger = trigger,
				Targets = targets
			});
			duration += trigger.Duration;
		}
	}
}
