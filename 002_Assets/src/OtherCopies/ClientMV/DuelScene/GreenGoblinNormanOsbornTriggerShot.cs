using EvtaRel.Data;
using ClientMV.Data;
using ClientMV.Presentation;
using System.Collections.Generic;

namespace ClientMV.DuelScene
{
	/// <summary>
	/// Schedules the hit blink and the trigger message together. It then adds a fixed 3 to the
	/// duration instead of reading any value from the trigger timing.
	/// </summary>
	public class GreenGoblinNormanOsbornTriggerShot : TriggerShotBase
	{
        public GreenGoblinNormanOsbornTriggerShot(TriggerPresentationData trigger, Slot from, List<Slot> targets) : base(trigger)
        {
            messages.Add(duration, new TriggerStartEffect
            {
                From = from,
                HitBlinkList = targets,
                Trigger = trigger
            });
            
            messages.Add(duration, new GreenGoblinNormanOsbornTriggerMessage
            {
                From = from,
                Trigger = trigger,
                Targets = targets
            });

            duration += 3f;
        }
    }
}
