/*
 * Blinks the source and targets as an effect, then plays a buff prefab on every target at
 * BuffStart.
 */
using System.Collections.Generic;
using ClientMV.Data;
using ClientMV.Presentation;
using UnityEngine;

namespace ClientMV.DuelScene
{
	public class MysterioEnhanceHp : TriggerShotBase
	{
		public MysterioEnhanceHp(TriggerPresentationData trigger, Slot from, List<Slot> targets) : base(trigger)
		{
			TriggerMessage.PlayBlink(messages, Timing["TriggerBlinkStartTime"], trigger, from, targets, TargetBlinkType.Effect);
			TriggerMessage.PlayPrefab(messages, Timing["BuffStart"], targets, Prefab["BuffEffect"]);

			duration += Trigger.Duration;
		}
	}
}
