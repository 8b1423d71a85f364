/*
 * Ends the elimination post-combat trigger phase for the turn player. If either side has no
 * characters left, the duel ends; otherwise both leaders' HP is updated and play goes to the
 * clean-up phase.
 */
using System;
using System.Collections.Generic;
using EvtaRel.Duel.Execution;

namespace EvtaRel.Duel.Action{
	internal class EndEliminationPostCombatTriggerPhase : DuelActionBase {
		
		public EndEliminationPostCombatTriggerPhase(PlayerNo playerNo) : base(playerNo){}
		
		public override bool Validate(Duel duel){
			if(duel.TurnSide != playerNo) return false;
			if(duel.Phase != Phase.EliminationPostCombatTriggerPhase) return false;
			
			return true;
		}
		
		public override List<IExecution> Process(Duel duel){
			List<IExecution> executionList = new List<IExecution>();

			int me = duel.Battlefield.GetCharacterSlots(duel.MyPlayerNo).Count;
			int cp = duel.Battlefield.GetCharacterSlots(duel.MyPlayerNo.GetOppositePlayerNo()).Count;
			// The local player's side is checked first, so when both sides are empty the opponent
			// is recorded as the winner.
			if(me == 0){
				// 自軍がいなくなったらゲームを終了する
				executionList.Add(new EndDuel(duel.MyPlayerNo.GetOppositePlayerNo(), DateTime.Now, false, false, 0.3f));
				// Returning here skips the HP update and the phase change.
				return executionList;
			}else if(cp == 0){
				// CP軍がいなくなったら自分の勝ちでゲームを終了する
				executionList.Add(new EndDuel(duel.MyPlayerNo, DateTime.Now, false, false, 0.3f));
				return executionList;
			}

			// リーダーダメージを更新
			executionList.Add(new EliminationSetLeaderHp(PlayerNo.Player1));
			executionList.Add(new EliminationSetLeaderHp(PlayerNo.Player2));

			// 通常のバトルと違うのでClean Up Phaseに移動
			executionList.Add(new SetPhase(duel.MyPlayerNo, Phase.EliminationCleanUpPhase, 0));
			return executionList;
		}
	}
}
