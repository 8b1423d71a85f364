/*
 * Queues a start effect that hit-blinks the targets and a RaidandCaptureTriggerMessage, then
 * extends the shot by trigger.Duration.
 */
using System.Collections.Generic;
using ClientMV.Data;
using Melvezo;
using ClientMV.Presentation;
using Sirenix.OdinInspector;

namespace ClientMV.DuelScene {
public class RaidandCaptureTriggerMessage : TriggerPresentationMessageBase
{
	public bool IsSpikeBroken;
}

public class RaidandCaptureTriggerShot : TriggerShotBase
{
	public RaidandCaptureTriggerShot (TriggerPresentationData trigger, List<Slot> targets)
    : base(trigger)
	{
		// The spike flag is read from the battlefield module once, while the shot is built, and
		// copied into the message. A later change to it is not seen when the message plays.
		var module = GameSystem.FindModule<BattlefieldModule>();

		messages.Add(duration, new TriggerStartEffect
		{
			HitBlinkList = targets,
			Trigger = trigger
		});
		
		messages.Add(duration, new RaidandCaptureTriggerMessage
		{
			Targets = targets,
			Trigger = trigger,
			IsSpikeBroken = module.IsSpikeBroken
		});

		duration += trigger.Duration;
	}
}
}
