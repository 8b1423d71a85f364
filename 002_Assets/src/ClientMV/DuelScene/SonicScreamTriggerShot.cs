/*
 * Queues a start effect that hit-blinks the targets and a SonicScreamMessage, then extends the
 * shot by trigger.Duration. The source slot reaches only the message, not the start effect.
 */
using System.Collections.Generic;
using ClientMV.Data;
using ClientMV.Presentation;
using Sirenix.OdinInspector;

namespace ClientMV.DuelScene {
public class SonicScreamMessage : TriggerPresentationMessageBase
{
}
public class SonicScreamTriggerShot : TriggerShotBase
{
	public SonicScreamTriggerShot (Slot from, List<Slot> targets, TriggerPresentationData trigger)
    : base(trigger)
	{
		messages.Add(duration, new TriggerStartEffect
		{
			HitBlinkList = targets,
			Trigger = trigger
		});
		
		messages.Add(duration, new SonicScreamMessage
		{
			From = from,
			Targets = targets,
			Trigger = trigger
		});

		duration += trigger.Duration;
	}
}
}
