/*
 * Queues a start effect that blinks the targets and the Scorpion poison message, both at the
 * current time. The shot then advances by the trigger duration.
 */
using System.Collections.Generic;
using ClientMV.Data;
using ClientMV.Presentation;
using EvtaRel;

namespace ClientMV.DuelScene
{
	public class ScorpionPoisonTriggerShot : TriggerShotBase
	{
		public ScorpionPoisonTriggerShot(TriggerPresentationData trigger, Slot from, List<Slot> targets) : base(trigger)
		{
			messages.Add(duration, new TriggerStartEffect()
			{
				From = from,
				HitBlinkList = targets,
				Trigger = trigger
			});
			messages.Add(duration, new ScorpionPoisonTriggerMessage
			{
				From = from,
				Targets = targets,
				Trigger = trigger
			});

			duration += trigger.Duration;
		}
	}
}
