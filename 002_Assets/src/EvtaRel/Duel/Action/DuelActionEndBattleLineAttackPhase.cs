/*
 * Ends the battle-line attack phase for the player whose turn it is. Validate accepts only that
 * player during BattleLineAttackPhase. Process returns executions that first clear
 * BattleLineAttackOccurred, only when it is set, and then move the duel to the next phase.
 */
using System;
using System.Collections.Generic;
using EvtaRel.Duel.Execution;

namespace EvtaRel.Duel.Action{
	public class DuelActionEndBattleLineAttackPhase : DuelActionBase {

		public DuelActionEndBattleLineAttackPhase(PlayerNo playerNo) : base(playerNo){}

		public override bool Validate(Duel duel){
			if(duel.TurnSide != playerNo) return false;
			if(duel.Phase != Phase.BattleLineAttackPhase) return false;
			
			return true;
		}
		
		public override List<IExecution> Process(Duel duel){
			List<IExecution> executionList = new List<IExecution>();
			Player player = duel.GetPlayer(playerNo);
			if(player.HasFlag(PlayerFlag.BattleLineAttackOccurred)){
				executionList.Add(new ResetPlayerFlag(playerNo, PlayerFlag.BattleLineAttackOccurred));
			}
			executionList.Add(new SetPhase(playerNo, duel.GetNextPhase(), 0));
			return executionList;
		}
	}
}
