/*
 * Validates and carries out a player's request to move a character between two board slots during
 * their own main phase. Validate checks the turn, phase and flags, then the distance. A
 * neighbouring slot is allowed outright, while a farther slot is allowed only through a
 * trigger-based move ability (RhinoAction, VisionMove or SpeedMove). A destination holding an
 * enemy character turns the move into an attack. Process emits either the attack executions or a
 * move flag plus a log entry, then usually advances the phase. IsSameAction lets the AI compare
 * actions by player and slots.
 */
using System.Collections.Generic;
using System;
using Melvezo;
using Newtonsoft.Json;
using EvtaRel.Data;
using EvtaRel.Duel.Execution;
using System.Linq;

namespace EvtaRel.Duel.Action
{
    public class DuelActionMoveCharacter : DuelActionBase, IDuelAIUsableAction
    {
        [JsonProperty]
        public readonly SlotEnum startSlotEnum;
        [JsonProperty]
        public readonly SlotEnum endSlotEnum;

        public DuelActionMoveCharacter(PlayerNo playerNo, SlotEnum startSlotEnum, SlotEnum endSlotEnum)
            : base(playerNo)
        {
            this.startSlotEnum = startSlotEnum;
            this.endSlotEnum = endSlotEnum;
        }

        public override bool Validate(Duel duel)
        {
            if (duel.Phase != Phase.MainPhase)
                return false;
            if (duel.TurnSide != playerNo)
                return false;
            // Neutral and Unoccupied are rejected even when TurnSide happens to match them.
            if (playerNo == PlayerNo.Neutral || playerNo == PlayerNo.Unoccupied)
                return false;
			if (duel.GetPlayer(playerNo).HasFlag(PlayerFlag.CanNotMove))
				return false;
            if (duel.Flags.Contains(DuelFlag.DisableCharacterMove))
                return false;

            var battlefield = duel.Battlefield;
            var startSlot = battlefield.GetSlot(startSlotEnum);
            var startCharacter = startSlot.GetCharacter();
            //시작지점에 내 카드가 없거나
            if (startCharacter == null)
                return false;
            //해당카드가 움직일 수 없는 상태면
            if (!startCharacter.IsMovableByTrigger())
                return false;
            //같은지점이면
            if (startSlotEnum == endSlotEnum)
                return false;
            //시전자가 아닌경우
            if (startCharacter.Controller != playerNo)
                return false;

            var characterName = startCharacter.Name;

            // triggers is null when the character has no trigger data, so every later use checks
            // for null first.
            var triggers = duel.TriggerTable.GetTriggerDatas(characterName);

            // Any non-neighbour target needs a trigger-based move: trigger data must exist, the
            // character's trigger must be usable, and DuelCalculator must allow this player to use
            // triggers.
            if (!SlotEnumHelper.IsNeighborSlotEnum(startSlotEnum, endSlotEnum))
            {
                if (triggers == null || startCharacter.IsTriggerUsable() == false)
                    return false;

                if (DuelCalculator.IsTriggerUsable(duel, playerNo) == false)
                    return false;

                // The abilities are tested in the fixed order RhinoAction, VisionMove, SpeedMove,
                // and only the first one found decides. A character that has both RhinoAction and
                // VisionMove is therefore judged only by the rush rule.
                if (triggers.Exists(x => x.Action == ActionType.RhinoAction))
                {
                    //돌진만 잎으면 목표칸을 넘어야함
                    if (SlotEnumHelper.IsTwoSlotDistanceSlotEnum(startSlotEnum, endSlotEnum, out var hori, out var vert))
                    {
                        //넘어가는 칸에 캐릭이 없으면
                        var midSlotEnum = Slot.GetSlotEnum(hori, vert);
                        // For a rush, the slot between start and end, built from the hori and vert
                        // values returned above, must be empty.
                        var midSlot = battlefield.GetSlot(midSlotEnum);
                        var midCharacter = midSlot.GetCharacter();

                        if (midCharacter != null)
                            return false;
                    }
                    else
                        return false;
                }
                else if (triggers.Exists(x => x.Action == ActionType.VisionMove))
                {
                    //시야만 있으면 두칸까지 움직임
                    if (SlotEnumHelper.IsTwoSlotDistanceSlotEnum(startSlotEnum, endSlotEnum, out var hori, out var vert))
                    {}
                    else
                        return false;
                }
                else if(triggers.Exists(x => x.Action == ActionType.SpeedMove))
                {
                    //스피드무브는 일직선으로 가로 세로 끝까지 간다
                    List<SlotEnum> path = new List<SlotEnum>();
                    // path is filled by the helper with the slots crossed along the lane or line,
                    // and each of them must be empty.
                    if (!SlotEnumHelper.IsSameLaneOrLineSlotEnum(startSlotEnum, endSlotEnum, ref path))
                        return false;

                    foreach (var loc in path)
                    {
                        //넘어가는 칸에 캐릭이 없으면
                        var midSlotEnum = loc;
                        var midSlot = battlefield.GetSlot(midSlotEnum);
                        var midCharacter = midSlot.GetCharacter();

                        if (midCharacter != null)
                        {
                            return false;
                        }
                    }
                }
                else
                    return false;
            }

            // With a usable SpeedMove, a target for which IsCrossNeighborSlotEnum holds is
            // refused, even when it passed the neighbour check above.
            if (triggers != null && triggers.Exists(x => x.Action == ActionType.SpeedMove) &&
                startCharacter.IsTriggerUsable() && DuelCalculator.IsTriggerUsable(duel, playerNo) &&
                SlotEnumHelper.IsCrossNeighborSlotEnum(startSlotEnum, endSlotEnum))
            {
                return false;
            }

            // The destination must report AbleToMove, whether the move is plain or an attack.
            var endSlot = battlefield.GetSlot(endSlotEnum);
            //목표지점이 이동할수 없는 위치면
            if (!endSlot.AbleToMove())
                return false;

            //출발지점의 이동이 불가능 면
            var startSlot2 = battlefield.GetSlot(startSlotEnum);
            // startSlot2 is the same slot as startSlot. Its DisableMoveFrom flag blocks leaving
            // it.
            if (startSlot2.Flags.Contains(SlotFlag.DisableMoveFrom))
                return false;

            //목표지점에 상대카드가 있으면
            var targetCharacter = endSlot.GetCharacter();
            // An occupied destination means an attack: it is rejected when the occupant is
            // friendly or Unbeatable, and accepted otherwise.
            if (targetCharacter != null)
            {
                // 대상이 상대 진영의 캐릭터가 있을 경우 공격시에는 불능

                if (startCharacter.Controller == targetCharacter.Controller)
                { 
                    return false;
                }

                if (targetCharacter.HasFlag(CharacterFlag.Unbeatable))
                    return false;
            }

            return true;
        }

		public override List<IExecution> Process(Duel duel)
		{
			var executions = new List<IExecution>();
			var battlefield = duel.Battlefield;

			// Process does not re-run Validate; it reads both slots again and chooses between an
			// attack and a plain move.
			var targetCharacter = battlefield.GetSlot(startSlotEnum).GetCharacter();

			if (targetCharacter != null)
			{
				var destCharacter = battlefield.GetSlot(endSlotEnum).GetCharacter();
				if (destCharacter != null)
				{
					// An attack is built entirely by DuelCalculator from both card ids and both
					// slots.
					var executionList = DuelCalculator.CreateAttackCharacterExecutions(duel, playerNo, targetCharacter.CardId, destCharacter.CardId, startSlotEnum, endSlotEnum, true);
					executions.AddRange(executionList);
				}
				else
				{
					// A plain move clears CombatOccured, so that no combat is recorded for this
					// action.
					executions.Add(new SetDuelFlag(DuelFlag.CombatOccured, false));

					// The move flag carries the slot indices, and the log records the turn, the
					// card and the destination slot.
					executions.Add(new SetCharacterMoveFlag(targetCharacter.CardId, startSlotEnum.GetIndex(), endSlotEnum.GetIndex()));
					var actionLog = new MoveActionLog(duel.Turn, targetCharacter.CardId, endSlotEnum);
					executions.Add(new AddActionLog(playerNo, actionLog));
				}
			}
			else
			{
				// A missing character only logs a warning, and the phase still advances below.
				Trace.Warning("이동할 캐릭터가 없습니다");
			}

			// After a move or an attack the phase advances and TurnTimeout is reset, unless
			// DisableEndPhase is set. This normally makes one move end the main phase.
			if (!duel.HasFlag(DuelFlag.DisableEndPhase))
			{
				executions.Add(new SetPhase(playerNo, duel.GetNextPhase()));
				executions.Add(new ResetPlayerFlag(playerNo, PlayerFlag.TurnTimeout));
			}

			return executions;
		}

		/// <summary>
		/// Two actions are the same only when both are moves with equal player, start and end
		/// slots. Any other action type compares false.
		/// </summary>
		public bool IsSameAction(IDuelAIUsableAction action)
        {
            var other = action as DuelActionMoveCharacter;
            if (other == null)
                return false;

            if (other.playerNo != playerNo)
                return false;

            if (other.startSlotEnum != startSlotEnum)
                return false;

            if (other.endSlotEnum != endSlotEnum)
                return false;

            return true;
        }
    }
}
