/*
 * Plays the Blackout trigger. A start effect that blinks the targets and a Blackout message
 * carrying the removed characters are queued at the current time. A removal shot for every removed
 * character is then merged just before the trigger ends. The shot's length is the trigger
 * duration.
 */
using ClientMV.Data;
using System.Collections.Generic;
using ClientMV.Presentation;
using EvtaRel;
using EvtaRel.Duel.Execution;

namespace ClientMV.DuelScene
{
	public class BlackoutTriggerShot : TriggerShotBase
	{
		public BlackoutTriggerShot(TriggerPresentationData trigger, Slot from, List<Slot> targets, List<RemoveCharacter> removeCharacters) : base(trigger)
		{
			messages.Add(duration, new TriggerStartEffect
			{
				From = from,
				Trigger = trigger,						
				HitBlinkList = targets
			});
			
			messages.Add(duration, new BlackoutTriggerMessage()
			{
				From = from,
				Targets = targets,
				Trigger = trigger,
				RemoveCharacters = removeCharacters
			});

			// RemovCharacter shot이 만들어지면, 이펙트가 삭제하면서 LockIcon이 사방으로 터진다.(galaxist trigger와 같은 버그)
			// 그래서 RemoveCharacter Shot 시간을 0.01초 일찍 만들어주어서 해결한다.
			var removeTime = trigger.Duration - 0.01f;
			foreach (var remove in removeCharacters)
			{
				var shot = new RemoveCharacterShot(remove.CardId, remove.SlotEnum, false);
				// With a Duration of 2.0, every removal is merged at time 1.99, all at the same
				// moment.
				Merge(shot, removeTime);
			}
			
			duration += trigger.Duration;
		}
	}
}
