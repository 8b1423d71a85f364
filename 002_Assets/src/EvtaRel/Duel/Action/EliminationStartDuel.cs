/*
 * Starts an elimination duel while the turn count is still 0. Process returns one batch of
 * executions that set duel, slot and player flags and stamp the duel timer with the current UTC
 * time. It then places every deck card of both players on the battlefield and finally sets turn 1,
 * the local player's turn side and EliminationBeginPhase.
 */
using System;
using System.Collections.Generic;
using EvtaRel.Duel.Execution;

namespace EvtaRel.Duel.Action{
	public class EliminationStartDuel : DuelActionBase {

		public EliminationStartDuel(PlayerNo playerNo) : base(playerNo){}

		public override bool Validate(Duel duel){
			// Only the turn count is checked, not the player, so the action stops validating once
			// it has set turn 1.
			if(duel.Turn != 0) return false;

			return true;
		}

		public override List<IExecution> Process(Duel duel){
			List<IExecution> executionList = new List<IExecution>();
			executionList.AddRange(StartDuel(duel));
			return executionList;
		}

		private List<IExecution> StartDuel(Duel duel){
			List<IExecution> executionList = new List<IExecution>();
			executionList.Add(new SetDuelFlag(DuelFlag.DuelStarted, true));
			executionList.Add(new SetDuelFlag(DuelFlag.DisableTurnSkipButton,true));
			executionList.Add(new SetDuelFlag(DuelFlag.CampaignDisableTrigger,true));
			executionList.Add(new SetDuelFlag(DuelFlag.DisableHalfDamageCounter,true));
			executionList.Add(new SetDuelFlag(DuelFlag.DisableCardReplace,true));
			executionList.Add(new SetDuelFlag(DuelFlag.DisableLeaderInfo,true));

			// Every slot on the field gets the flag, not only the occupied ones.
			foreach (SlotEnum s in duel.Battlefield.GetSlots().Keys){
				executionList.Add(new SetSlotFlag(s, SlotFlag.DisableMoveAfterAttack, true));
			}

			foreach (PlayerNo p in Duel.GetPlayerNoList()){
				executionList.Add(new SetPlayerFlag(p, PlayerFlag.DisableBattleLineAttack, -1));
			}

			DateTime duelTime = DateTime.UtcNow;
			executionList.Add(new SetDuelTimerStartTime(duelTime));

			executionList.AddRange(RecruitAll(duel, PlayerNo.Player1));
			executionList.AddRange(RecruitAll(duel, PlayerNo.Player2));

			executionList.Add(new SetTurn(1));
			executionList.Add(new SetTurnSide(duel.MyPlayerNo));
			executionList.Add(new SetPhase(duel.MyPlayerNo, Phase.EliminationBeginPhase, 0));
			return executionList;
		}

		private List<IExecution> RecruitAll(Duel duel, PlayerNo pno){
			List<IExecution> executionList = new List<IExecution>();

			Player player = duel.GetPlayer(pno);
			Deck deck = player.GetDeck();
			List<CardDesc> list = deck.GetCards();

			int count = 0;
			// Cards are placed in deck order. The first EliminationRow cards fill the inner line
			// (1 for the local player, 2 for the other) and later ones the outer line (0 or 3).
			// The lane cycles through six, so card index 7 lands in lane 1.
			foreach (CardDesc card in list) {
				int line;
				int lane;
				if(duel.MyPlayerNo == pno){ // 自軍はCPとは逆にして配置
					line = count >= Battlefield.EliminationRow ? 0 : 1;
					lane = count % 6;
				}else{
					line = count >= Battlefield.EliminationRow ? 3 : 2;
					lane = count % 6;
				}
				SlotEnum slotEnum = EliminationSlotHelper.GetEliminationSlotEnum(lane, line);
				executionList.Add(new EliminationRecruitCharacter(slotEnum, card.CardId));
				count++;
			}

			return executionList;
		}
	}
}
