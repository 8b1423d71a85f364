/*
 * Ends the elimination begin phase for the turn player. It queues a leader HP update for both
 * players and then the move to EliminationPreCombatTriggerPhase.
 */
using System;
using System.Collections.Generic;
using EvtaRel.Duel.Execution;

namespace EvtaRel.Duel.Action{
	internal class EndEliminationBeginPhase : DuelActionBase {
		
		public EndEliminationBeginPhase(PlayerNo playerNo) : base(playerNo){}
		
		public override bool Validate(Duel duel){
			if(duel.TurnSide != playerNo) return false;
			if(duel.Phase != Phase.EliminationBeginPhase) return false;
			
			return true;
		}
		
		public override List<IExecution> Process(Duel duel){
			List<IExecution> executionList = new List<IExecution>();
						
			executionList.Add(new EliminationSetLeaderHp(PlayerNo.Player1));
			executionList.Add(new EliminationSetLeaderHp(PlayerNo.Player2));
			
			executionList.Add(new SetPhase(duel.MyPlayerNo, Phase.EliminationPreCombatTriggerPhase, 0));
			return executionList;
		}
	}
}
