/*
 * Plays two effects on the first target at EffectStartTime, a looping tingle effect and a rest
 * effect, each textured with the target character's billboard. The loop's timeline resumes from a
 * callback registered with DynamicHandler for the given condition and the target's card ID.
 */
using System.Collections.Generic;
using ZenviRen.Data;
using ZenviRen.Data.DB;
using ZenviRen.Presentation;
using EvtaRel.Duel;
using EvtaRel.Duel.Execution;
using Melvezo;
using UnityEngine;

namespace ZenviRen.DuelScene
{
	public class PeterTingleTriggerShot : TriggerShotBase
	{
		public PeterTingleTriggerShot(TriggerPresentationData trigger, Slot from, List<Slot> targets, int conditionId) : base(trigger)
		{
            TriggerMessage.PlayBlink(this.messages, this.duration, trigger, from, targets, TargetBlinkType.Hit, false);
            // Only the first target gets the effects, so an empty list throws.
            Slot target = targets[0];
            //Effect Tingle Loop
            TriggerMessage.PlayPrefab(this.messages, this.Timing["EffectStartTime"], target, this.Prefab["TingleLoop"], delegate(GameObject obj)
            {
                MainTextureTargetContainer.Apply(obj, target.Character, "billboard");
                PlayableDirectorHelper helper = obj.GetComponent<PlayableDirectorHelper>();
                // Resuming is left to this callback, registered for conditionId and this
                // character's card.
                DynamicHandler.SetCharacterCondition(conditionId, target.Character.Card.CardId, delegate
                {
                    helper.Resume();
                });
            }, false);
            //Effect Tingle Rest
            TriggerMessage.PlayPrefab(this.messages, this.Timing["EffectStartTime"], target, this.Prefab["Rest"], delegate(GameObject obj)
            {
                MainTextureTargetContainer.Apply(obj, target.Character, "billboard");
            }, false);

			this.duration += base.Trigger.Duration;
		}
	}
}
