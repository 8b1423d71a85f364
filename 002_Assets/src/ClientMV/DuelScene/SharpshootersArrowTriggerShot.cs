/*
 * Queues a start effect and a SharpshootersArrowTriggerMessage tagged with the source card name.
 * It then sizes the shot from the arrow start, the current projectile's flight time and an
 * ArrowDelay entry read with GetOrDefault.
 */
using System.Collections.Generic;
using ClientMV.Data;
using Melvezo;
using ClientMV.Presentation;

namespace ClientMV.DuelScene {
public class SharpshootersArrowTriggerMessage : TriggerPresentationMessageBase
{
	public string SourceCardName;
}

public class SharpshootersArrowTriggerShot : TriggerShotBase
{
	public SharpshootersArrowTriggerShot (TriggerPresentationData trigger, List<Slot> targets, string sourceName)
    : base(trigger)
	{
        var timing = trigger.TriggerTiming;
       
        messages.Add(duration, new TriggerStartEffect
        {
	        HitBlinkList = targets,
	        Trigger = trigger
        });
        
        messages.Add(duration, new SharpshootersArrowTriggerMessage
        {
	        Targets = targets,
	        Trigger = trigger,
	        SourceCardName = sourceName
        });

        // Flight time comes from the trigger's current projectile data, so a different projectile
        // changes the shot length. Example: start 0.3, flight 0.6 and delay 0.1 give 0.3 + 0.6 +
        // 0.1 + 0.1 = 1.1.
        var projectileDuration = trigger.ProjectileData.CurrentProjectileData.Duration;
        duration +=
	        timing["ArrowStartTime"]
	        + projectileDuration
	        + timing.GetOrDefault("ArrowDelay")
	        + 0.1f;
    }
}
}
