/*
 * Queues a start effect from the source slot that hit-blinks the targets, plus a
 * WaspTriggerMessage with the same slots, both at the current duration. It then extends the shot
 * by trigger.Duration.
 */
using System.Collections.Generic;
using ClientMV.Data;
using Melvezo;
using ClientMV.Presentation;

namespace ClientMV.DuelScene {
public class WaspTriggerMessage : TriggerPresentationMessageBase
{
}

public class WaspTriggerShot : TriggerShotBase
{
	public WaspTriggerShot (TriggerPresentationData trigger, Slot from, List<Slot> targets)
    : base(trigger)
	{
		messages.Add(duration, new TriggerStartEffect
		{
			From = from,
			HitBlinkList = targets,
			Trigger = trigger
		});
		
		messages.Add(duration, new WaspTriggerMessage
		{
			From = from,
			Trigger = trigger,
			Targets = targets
		});

		duration += trigger.Duration;
	}
}
}
