/*
 * Queues the start effect, with targets blinking as hit, together with the
 * DoctorVoodooJerichoDrumm message. It then lengthens the shot by ShakeStartTime plus 0.1.
 */
using System.Collections.Generic;
using ClientMV.Data;
using ClientMV.Presentation;

namespace ClientMV.DuelScene
{
	public class DoctorVoodooJerichoDrummTriggerMessage: TriggerPresentationMessageBase
	{
	}
	public class DoctorVoodooJerichoDrummTriggerShot : TriggerShotBase
	{
		public DoctorVoodooJerichoDrummTriggerShot(TriggerPresentationData trigger, Slot from, List<Slot> targets) : base(trigger)
		{
			var misc = trigger.TriggerTiming;

			messages.Add(duration, (new TriggerStartEffect
			{
				From = from,
				HitBlinkList = targets,
				Trigger = trigger
			}));

			messages.Add(duration, new DoctorVoodooJerichoDrummTriggerMessage
			{
				From = from,
				Trigger = trigger,
				Targets = targets
			});

			duration += misc["ShakeStartTime"] + 0.1f;
		}
	}
}
