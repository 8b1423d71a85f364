/*
 * Finds the affected character: the card being moved if a move is given, otherwise the first
 * target's character. It queues the message with that character, the target slot and whether a
 * move follows, then merges the move at CharacterMoveStartTime.
 */
using System.Collections.Generic;
using ClientMV.Data;
using ClientMV.Presentation;
using EvtaRel.Duel;
using EvtaRel.Duel.Execution;
using Melvezo;

namespace ClientMV.DuelScene
{
	using static ClientMV.Data.DB;
	public class NeverDoingThatAgainFirstActionTriggerMessage : TriggerPresentationMessageBase
	{
		public bool CanNextMove;
		public Slot TargetSlot;
		public Character TargetCharacter;
	}

	public class NeverDoingThatAgainFirstActionTriggerShot : TriggerShotBase
	{
		public NeverDoingThatAgainFirstActionTriggerShot(TriggerPresentationData trigger, List<Slot> targets, MoveCharacter moveCharacter, Slot targetSlot, EvtaRel.Duel.Duel duel) : base(trigger)
		{
			var battlefieldModule = GameSystem.FindModule<BattlefieldModule>();
			// When there is no move, targets[0] must hold a character, or this line throws.
			var targetCardID = moveCharacter != null ? moveCharacter.CardID : targets[0].Character.Card.CardId;
			Character targetCharacter = battlefieldModule.FindCharacter(targetCardID);
			messages.Add(duration, new NeverDoingThatAgainFirstActionTriggerMessage { Trigger = trigger, CanNextMove = moveCharacter != null, TargetSlot = targetSlot, TargetCharacter = targetCharacter });

			float characterMoveStartTime = Timing["CharacterMoveStartTime"];
			if (moveCharacter != null)
			{
				Merge(moveCharacter, duel, characterMoveStartTime);
			}

			// The move time and swap time are added even when there is no move. Worked example:
			// 0.5 + 0.4 + 0.1 = 1.0.
			duration += characterMoveStartTime + PresentationDataRepository.Data.Character.CharacterSwapDuration + 0.1f;

		}
	}
}
