/*
 * Trigger shot that builds its presentation timeline in its constructor. It adds a hit blink on
 * the targets, then a RescueEndGameDamageTargetsMessage carrying the source, the trigger and the
 * targets. Next it extends the shot's duration by the trigger's duration, plus a delay per target
 * when Timing defines "ShootDelayTime". GetTargetPosition picks a point to aim at from the
 * targets' positions relative to the source.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

namespace ClientMV.DuelScene
{
	public class RescueEndGameDamageTargets : ClientMV.Presentation.TriggerShotBase
	{
		public RescueEndGameDamageTargets(ClientMV.Data.TriggerPresentationData trigger, Slot from, List<Slot> targets) : base(trigger)
		{
			ClientMV.Presentation.TriggerMessage.PlayBlink(base.messages, base.duration, trigger, from, targets, ClientMV.Presentation.TargetBlinkType.Hit);
			ClientMV.Presentation.TimelineList<ClientMV.Presentation.PresentationMessageBase> messages = base.messages;
			// duration is passed to PlayBlink by value, so it is unchanged here and the message
			// starts at the same time as the blink.
			float time = base.duration;
			RescueEndGameDamageTargetsMessage rescueEndGameDamageTargetsMessage = new RescueEndGameDamageTargetsMessage();
			rescueEndGameDamageTargetsMessage.From = from;
			rescueEndGameDamageTargetsMessage.Trigger = trigger;
			rescueEndGameDamageTargetsMessage.Targets = targets;
			messages.Add(time, rescueEndGameDamageTargetsMessage);
			base.duration += trigger.Duration;
			if (base.Timing.ContainsKey("ShootDelayTime"))
			{
				// For example, with 3 targets and a ShootDelayTime of 0.1, a further 0.3 is added
				// after the trigger's duration.
				base.duration += targets.Count * base.Timing["ShootDelayTime"];
			}
		}

		/// <summary>
		/// With exactly one target this returns that target's position. Otherwise it returns a
		/// point one unit forward of the source, or one unit back if any target has a smaller z.
		/// For example, with the source at z 0 and targets at z 2 and -1, one target is behind, so
		/// the result is source + back. An empty list counts none behind and gives forward.
		/// </summary>
		public Vector3 GetTargetPosition(Slot from, List<Slot> targets)
		{
			if (targets.Count == 1)
			{
				return targets[0].transform.position;
			}
			int targetsBehindCount = 0;
			foreach (Slot slot in targets)
			{
				if (from.transform.position.z > slot.transform.position.z)
				{
					targetsBehindCount++;
				}
			}
			if (targetsBehindCount <= 0)
			{
				return from.transform.position + Vector3.forward;
			}
			return from.transform.position + Vector3.back;
		}

	}


}
