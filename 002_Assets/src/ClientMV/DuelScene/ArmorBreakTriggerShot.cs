/*
 * Queues a start effect that hit-blinks the targets and a
 * HydrasElectromagneticExplosiveTriggerMessage at the same time key. It then extends the shot by
 * trigger.Duration, and neither message carries a source slot.
 */
using System.Collections.Generic;
using ClientMV.Data;
using ClientMV.Presentation;
using Sirenix.OdinInspector;

namespace ClientMV.DuelScene {
public class HydrasElectromagneticExplosiveTriggerMessage : TriggerPresentationMessageBase
{
}

public class HydrasElectromagneticExplosiveTriggerShot : TriggerShotBase
{
	public HydrasElectromagneticExplosiveTriggerShot (TriggerPresentationData trigger, List<Slot> targets)
    : base(trigger)
	{
		
		messages.Add(duration, new TriggerStartEffect
		{
			HitBlinkList = targets,
			Trigger = trigger
		});
		messages.Add(duration, new HydrasElectromagneticExplosiveTriggerMessage
		{
			Trigger = trigger,
			Targets = targets
		});

		duration += trigger.Duration;
	}
}
}
