/*
 * Plays the Agamotto clone combine trigger. The start effect and the combine message are queued at
 * the current time. One character removal is merged at the RemoveStartTime value from the base
 * Timing table. The shot's length is the trigger duration.
 */
using System.Collections.Generic;
using System.Linq;
using ClientMV.Data;
using ClientMV.Presentation;
using ClientMV.Presentation.DuelScene;
using EvtaRel;
using EvtaRel.Duel.Execution;

namespace ClientMV.DuelScene
{
	public class AgamottoCloneCombineTriggerShot : TriggerShotBase
	{
		public AgamottoCloneCombineTriggerShot(TriggerPresentationData trigger, Slot from, List<Slot> targets, RemoveCharacter removeCharacter, EvtaRel.Duel.Duel duel) : base(trigger)
		{
			messages.Add(duration, new TriggerStartEffect
			{
				From = from,
				Trigger = trigger
			});

			RemoveCharacterShot shot = new RemoveCharacterShot(removeCharacter.CardId, removeCharacter.SlotEnum, false);
			Merge(shot, Timing["RemoveStartTime"]);
			
			messages.Add(duration, new AgamottoCloneCombineTriggerMessage
			{
				From = from,
				Targets = targets,
				Trigger = trigger
			});
			duration += trigger.Duration;
		}
	}
}
