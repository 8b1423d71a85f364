/*
 * Builds a timed list of presentation messages for a multi-target trigger. It schedules two start
 * effects, a pre-trigger message, one melee lunge and slash per target, then a post-trigger
 * message. Waits come from the trigger's TriggerTiming values and the attacker's sword melee data,
 * and duration grows as each step is scheduled. An optional callback receives each target together
 * with the time its slash lands.
 */
using System.Collections.Generic;
using ClientMV.Data;
using ClientMV.Presentation;

namespace ClientMV.DuelScene
{
	using static ClientMV.Data.DB;
	public class ElecktraPreTriggerMessage : TriggerPresentationMessageBase { }
	public class ElecktraPostTriggerMessage : TriggerPresentationMessageBase { }
	
	public class ElektraTriggerShot : TriggerShotBase
	{
		public ElektraTriggerShot(TriggerPresentationData trigger, Slot from, List<Slot> targets, string fromName, int fromId, System.Action<Slot, float> onHitAction = null) : base(trigger)
		{
			// Both start effects share the same time: this one makes the targets blink as hit, the
			// next adds the trigger and effect blinking.
			this.messages.Add(this.duration, new TriggerStartEffect
			{
				From = from,
				HitBlinkList = targets,
			});
			
			var attackType = MeleeAttackType.Sword;
			// Sword melee data supplies the backstep, advance and return durations used for every
			// target below.
			var presentation = CardDataRepository.GetCardPresentationData((fromName)).Common.MeleeData.GetData(attackType, ifDefaultRestore:false);
			var customParam = trigger.TriggerTiming;
			this.messages.Add(this.duration, new TriggerStartEffect
			{
				From = from,
				EffectBlinkList = targets,
				Trigger = trigger,
			});

			// TriggerTiming is read by the keys EffectStartTime, BlackDuration and HitDelay.
			this.duration += customParam["EffectStartTime"];

			this.messages.Add(this.duration, new ElecktraPreTriggerMessage
			{
				From = from,
				Trigger = trigger,
			});
			this.duration += customParam["BlackDuration"];

			var isRightAnimation = false;

			for (var i = 0; i < targets.Count; i++)
			{
				var to = targets[i];

				var characterMessage = new CharacterMeleeAttackMessage()
				{
					CardID = fromId,
					PresentationData = presentation,
					TargetSlotEnum = (int)to.SlotEnum,
					ShowRedBlink = false
				};
				
				this.messages.Add(this.duration, characterMessage);
				this.duration += presentation.Backstep.BackstepDuration;
				// The slash lands after backstep plus advance. With backstep 0.2 and advance 0.3,
				// it lands 0.5 after the melee message.
				this.duration += presentation.Advance.AdvanceDuration;
				this.messages.Add(this.duration, new SimpleSlashTriggerMessage
				{
					From = from,
					Target = to,
					Trigger = trigger,
					ReverseEffect = isRightAnimation
				});
				if (onHitAction != null)
				{
					// The callback gets the slash time, so hit reactions can be scheduled against
					// it.
					onHitAction(to, this.duration);
				}
				
				// Slash direction alternates per target: normal for the first, reversed for the
				// second, normal for the third.
				isRightAnimation = !isRightAnimation;
				this.duration += presentation.Return.ReturnDuration;
				// Each target adds its return duration and HitDelay before the next target's lunge
				// begins.
				this.duration += customParam["HitDelay"];
			}
			
			this.messages.Add(this.duration, new ElecktraPostTriggerMessage()
			{
				From = from,
				Trigger = trigger,
			});
			// A second BlackDuration follows the post message, matching the wait after the pre
			// message.
			this.duration += customParam["BlackDuration"];
		}
	}
}
