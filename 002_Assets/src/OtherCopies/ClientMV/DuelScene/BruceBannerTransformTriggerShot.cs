/*
 * Plays Bruce Banner's transform. The start effect and a groggy effect with SelfDestroy off are
 * queued first. A resource change is merged at GetResourceStartTime. A message names the card
 * before and after the transform. Only after the trigger duration does the transform shot run,
 * built from the new card's description and the Attack, ModifeidAttack, Hp and ModifeidHp values.
 */
using ClientMV.Data;
using ClientMV.Presentation;
using EvtaRel;
using EvtaRel.Duel.Execution;

namespace ClientMV.DuelScene
{
	public class BruceBannerTransformTriggerShot : TriggerShotBase
	{
		public BruceBannerTransformTriggerShot(TriggerPresentationData trigger, Slot from, SetPlayerResourceCount setResource, EvtaRel.Duel.Duel duel, TransformCharacter transformCharacter) : base(trigger)
		{
			messages.Add(duration, new TriggerStartEffect
			{
				From = from,
				Trigger = trigger
			});

			messages.Add(duration, new TriggerGroggyEffect
			{
				From = from,
				Trigger = trigger,
				SelfDestroy = false
			});

			var tempDur = trigger.TriggerTiming["GetResourceStartTime"];
			Merge(setResource, duel, tempDur);

			messages.Add(duration, new BruceBannerTransformTriggerMessage
			{
				From = from,
				Trigger = trigger,
				OriginName = duel.FindCardDesc(transformCharacter.TargetCharacterId).Name,
				TargetName = duel.FindCardDesc(transformCharacter.TransformCardId).Name,
			});
			duration += trigger.Duration;

			var targetCard = duel.FindCardDesc(transformCharacter.TransformCardId);
			var shot = new TransformCharacterTriggerShot(from, targetCard, transformCharacter.Attack, transformCharacter.ModifeidAttack, transformCharacter.Hp, transformCharacter.ModifeidHp);
			// The final duration is whatever Merge returns for the transform.
			duration = Merge(shot, duration);
		}
	}
}
