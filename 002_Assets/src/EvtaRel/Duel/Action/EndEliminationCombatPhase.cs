/*
 * Ends the elimination combat phase without checking the turn side. It queues the combat
 * executions that EliminationDuelCalculator builds from the current board, then the move to
 * EliminationPostCombatTriggerPhase.
 */
using System;
using System.Collections.Generic;
using EvtaRel.Duel.Execution;

namespace EvtaRel.Duel.Action{
	internal class EndEliminationCombatPhase : DuelActionBase {
		
		public EndEliminationCombatPhase(PlayerNo playerNo) : base(playerNo){}
		
		public override bool Validate(Duel duel){
			if(duel.Phase != Phase.EliminationCombatPhase) return false;
			
			return true;
		}
		
		public override List<IExecution> Process(Duel duel){
			List<IExecution> executionList = new List<IExecution>();
			
			executionList.AddRange(EliminationDuelCalculator.CreateCombatExecutions(duel));
			
			executionList.Add(new SetPhase(duel.MyPlayerNo, Phase.EliminationPostCombatTriggerPhase, 0));
			return executionList;
		}
	}
}
