/*
 * Blinks the targets as hit and finds the affected character: the moved card if a move exists,
 * otherwise the first target's character. It queues the message, plays a buff prefab on every
 * target, and merges the move at CharacterMoveStartTime.
 */
using System.Collections.Generic;
using ClientMV.Data;
using ClientMV.Presentation;
using EvtaRel;
using EvtaRel.Duel;
using EvtaRel.Duel.Execution;
using Melvezo;
using UnityEngine;

namespace ClientMV.DuelScene
{
	using static ClientMV.Data.DB;
	public class NeverDoingThatAgainTriggerMessage : TriggerPresentationMessageBase
	{
		public bool CanNextMove;
		public Slot TargetSlot;
		public Character TargetCharacter;
	}

	public class NeverDoingThatAgainTriggerShot : TriggerShotBase
	{
		public NeverDoingThatAgainTriggerShot(TriggerPresentationData trigger, List<Slot> targets, MoveCharacter moveCharacter, Slot targetSlot, EvtaRel.Duel.Duel duel) : base(trigger)
		{
			TriggerMessage.PlayBlink(messages, duration, trigger, null, targets, TargetBlinkType.Hit);

			var battlefieldModule = GameSystem.FindModule<BattlefieldModule>();
			// When moveCharacter is null, targets[0] must hold a character.
			var targetCardID = moveCharacter != null ? moveCharacter.CardID : targets[0].Character.Card.CardId;
			Character targetCharacter = battlefieldModule.FindCharacter(targetCardID);
			messages.Add(duration, new NeverDoingThatAgainTriggerMessage { Trigger = trigger, CanNextMove = moveCharacter != null, TargetSlot = targetSlot, TargetCharacter = targetCharacter });

			//매치된 Slot에 Effect 출력
			TriggerMessage.PlayPrefab(messages, Timing["BuffStartTime"], targets, Prefab["Buff"]);

			float characterMoveStartTime = Timing["CharacterMoveStartTime"];
			if (moveCharacter != null)
			{
				Merge(moveCharacter, duel, characterMoveStartTime);
			}

			// Worked example: move start 0.5 + swap 0.4 + 0.1 gives 1.0, whether or not a move was
			// merged.
			duration += characterMoveStartTime + PresentationDataRepository.Data.Character.CharacterSwapDuration + 0.1f;
		}
	}
}
