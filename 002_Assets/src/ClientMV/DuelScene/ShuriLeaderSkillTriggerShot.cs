/*
 * Queues a start blink on the targets, then two prefabs at their own timing keys, Buff and Scan,
 * and extends the shot by the trigger's length.
 */
using System.Collections.Generic;
using ClientMV.Data;
using ClientMV.Presentation;

namespace ClientMV.DuelScene
{
	public class ShuriLeaderSkillTriggerShot : LeaderSkillShotBase
	{
		public ShuriLeaderSkillTriggerShot(TriggerPresentationData trigger, List<Slot> targets, Leader from) : base(trigger, from)
		{
			messages.Add(duration, new TriggerStartEffect()
			{
				Trigger = trigger,
				EffectBlinkList = targets
			});
			
			TriggerMessage.PlayPrefab(messages, Timing["BuffStartTime"], targets, Prefab["Buff"], null);

			// Each Scan instance is given the target character's billboard texture as it is
			// spawned.
			TriggerMessage.PlayPrefab(messages, Timing["ScanStartTime"], targets, Prefab["Scan"], (target, obj) =>
			{
				MainTextureTargetContainer.Apply(obj, target.Character, "billboard");
			});
			
			duration += trigger.Duration;
		}
	}
}
