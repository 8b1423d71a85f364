/*
 * Builds a trigger shot with two messages, both keyed at the shot's current duration: a start
 * effect and an AncientOneTriggerMessage carrying the source slot and the targets. It then
 * lengthens duration by the trigger's own Duration.
 */
using System.Collections.Generic;
using ClientMV.Data;
using Melvezo;
using ClientMV.Presentation;
using Sirenix.OdinInspector;

namespace ClientMV.DuelScene {
public class AncientOneTriggerMessage : TriggerPresentationMessageBase
{
}

public class AncientOneYaoTriggerShot : TriggerShotBase
{
	public AncientOneYaoTriggerShot (TriggerPresentationData trigger, Slot from, List<Slot> targets)
    : base(trigger)
	{
		
		messages.Add(duration, new TriggerStartEffect
		{
			From = from,
			Trigger = trigger
		});
		messages.Add(duration, new AncientOneTriggerMessage
		{
			From = from,
			Targets = targets,
			Trigger = trigger
		});

		duration += trigger.Duration;
	}
}
}
