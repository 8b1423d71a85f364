/*
 * Finds the affected character from the move, or else from the attack change. It queues the
 * message and merges the move at CharacterMoveStartTime when there is one.
 */
using System.Collections.Generic;
using ClientMV.Data;
using ClientMV.Presentation;
using EvtaRel.Duel;
using EvtaRel.Duel.Execution;
using Melvezo;

namespace ClientMV.DuelScene
{
	 public class NeverDoingThatAgainSecondActionTriggerMessage : TriggerPresentationMessageBase
	 {
		 public bool CanNextMove;
		 public Slot TargetSlot;
		 public Character TargetCharacter;
	 }

	public class NeverDoingThatAgainSecondActionTriggerShot : TriggerShotBase
	{
		public NeverDoingThatAgainSecondActionTriggerShot(TriggerPresentationData trigger, List<Slot> targets, MoveCharacter moveCharacter, SetCharacterAtk setCharacterAtk, Slot targetSlot, EvtaRel.Duel.Duel duel) : base(trigger)
		{
			var battlefieldModule = GameSystem.FindModule<BattlefieldModule>();
			// If moveCharacter and setCharacterAtk are both null, this line throws.
			var targetCardID = moveCharacter != null ? moveCharacter.CardID : setCharacterAtk.CardId;
			Character targetCharacter = battlefieldModule.FindCharacter(targetCardID);
			messages.Add(duration, new NeverDoingThatAgainSecondActionTriggerMessage { Trigger = trigger, CanNextMove = moveCharacter != null, TargetSlot = targetSlot, TargetCharacter = targetCharacter });

			float characterMoveStartTime = Timing["CharacterMoveStartTime"];
			if (moveCharacter != null)
			{
				Merge(moveCharacter, duel, characterMoveStartTime);
			}

			// The same timing is added twice here, because characterMoveStartTime holds that same
			// key's value. Worked example: 0.5 + 0.5 + 0.1 = 1.1.
			duration += Timing["CharacterMoveStartTime"] + characterMoveStartTime + 0.1f;
		}
	}
}
