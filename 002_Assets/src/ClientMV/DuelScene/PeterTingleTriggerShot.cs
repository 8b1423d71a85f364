/*
 * Blinks the source and targets and plays two effects on the first target at the same time, a
 * looping one and a rest one. Both effects take that character's texture.
 */
using System.Collections.Generic;
using ClientMV.Data;
using ClientMV.Presentation;
using UnityEngine;

namespace ClientMV.DuelScene
{
	public class PeterTingleTriggerShot : TriggerShotBase
	{
		public PeterTingleTriggerShot(TriggerPresentationData trigger, Slot from, List<Slot> targets, int conditionId) : base(trigger)
		{
			TriggerMessage.PlayBlink(messages, duration, trigger, from, targets, TargetBlinkType.Hit);

			Slot hitTarget = targets[0];
			TriggerMessage.PlayPrefab(messages, Timing["EffectStartTime"], hitTarget, Prefab["TingleLoop"], (obj) => {
				MainTextureTargetContainer.Apply(obj, hitTarget.Character, "billboard");
				var playableDirectorHelper = obj.GetComponent<PlayableDirectorHelper>();
				// This registers a callback for this condition on the target's card id. When the
				// callback fires, the loop effect's timeline resumes.
				DynamicHandler.SetCharacterCondition(conditionId, hitTarget.Character.Card.CardId, () => {
					playableDirectorHelper.Resume();
				});
			});
			TriggerMessage.PlayPrefab(messages, Timing["EffectStartTime"], hitTarget, Prefab["Rest"], (obj) => {
				MainTextureTargetContainer.Apply(obj, hitTarget.Character, "billboard");
			});

			duration += Trigger.Duration;
		}
	}
}
