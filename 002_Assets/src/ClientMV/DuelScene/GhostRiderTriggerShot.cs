/*
 * Queues the start effect, with targets blinking as hit, and a GhostRider message that also
 * carries an origin slot and a reverse flag.
 */
using System.Collections.Generic;
using ClientMV.Data;
using ClientMV.Presentation;
using UnityEngine;

namespace ClientMV.DuelScene
{
	public class GhostRiderTriggerMessage : TriggerPresentationMessageBase
	{
		public Slot OriginSlot;
		/// <summary>
		/// False whenever the caller omits the constructor's last argument.
		/// </summary>
		public bool Reverse;
	}
	public class GhostRiderTriggerShot : TriggerShotBase
	{
		public GhostRiderTriggerShot(TriggerPresentationData trigger, Slot from, List<Slot> targets, Slot originSlot, bool reverse = false) : base(trigger)
		{
			var misc = trigger.TriggerTiming;

			messages.Add(duration, (new TriggerStartEffect
			{
				From = from,
				Trigger = trigger,
				HitBlinkList = targets,
			}));

			messages.Add(duration, new GhostRiderTriggerMessage
			{
				From = from,
				Trigger = trigger,
				Targets = targets,
                OriginSlot = originSlot,
				Reverse = reverse
            });

			// Two timings add up, so HitStartTime 0.4 and LastHitAfterDelay 0.6 give 1.0.
			duration += misc["HitStartTime"];

			duration += misc["LastHitAfterDelay"];
		}
	}
}
