/*
 * Queues only a GuideToTheAfterlifeTriggerMessage, with no start effect or blink. It extends the
 * shot by the DeathStartTime timing entry rather than by a total duration.
 */
using System.Collections.Generic;
using ClientMV.Data;
using Melvezo;
using ClientMV.Presentation;
using Sirenix.OdinInspector;

namespace ClientMV.DuelScene {
public class GuideToTheAfterlifeTriggerMessage : TriggerPresentationMessageBase
{
}

public class GuideToTheAfterlifeTriggerShot : TriggerShotBase
{
	public GuideToTheAfterlifeTriggerShot (TriggerPresentationData trigger, List<Slot> targets)
    : base(trigger)
	{
		var timing = trigger.TriggerTiming;
		
		messages.Add(duration, new GuideToTheAfterlifeTriggerMessage
		{
			Trigger = trigger,
			Targets = targets
		});
		
		duration += timing["DeathStartTime"];
	}
}
}
