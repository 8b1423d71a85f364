/*
 * Queues a start effect that hit-blinks the targets and a MeteorStrikeTriggerMessage at one time
 * key. It then extends the shot by trigger.Duration, however many targets there are.
 */
using System.Collections.Generic;
using ClientMV.Data;
using Melvezo;
using ClientMV.Presentation;
using Sirenix.OdinInspector;

namespace ClientMV.DuelScene {
public class MeteorStrikeTriggerMessage : TriggerPresentationMessageBase
{
}

public class MeteorStrikeTriggerShot : TriggerShotBase
{
	public MeteorStrikeTriggerShot (TriggerPresentationData trigger, List<Slot> targets)
    : base(trigger)
	{
		
		messages.Add(duration, new TriggerStartEffect
		{
			HitBlinkList = targets,
			Trigger = trigger
		});
		
		messages.Add(duration, new MeteorStrikeTriggerMessage
		{
			Trigger = trigger,
			Targets = targets
		});

		duration += trigger.Duration;
	}
}
}
