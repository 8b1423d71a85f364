/*
 * Ends the elimination pre-combat trigger phase for the turn player with a single execution that
 * moves to EliminationCombatPhase. Nothing else is changed here.
 */
using System;
using System.Collections.Generic;
using EvtaRel.Duel.Execution;

namespace EvtaRel.Duel.Action{
	internal class EndEliminationPreCombatTriggerPhase : DuelActionBase {
		
		public EndEliminationPreCombatTriggerPhase(PlayerNo playerNo) : base(playerNo){}
		
		public override bool Validate(Duel duel){
			if(duel.TurnSide != playerNo) return false;
			if(duel.Phase != Phase.EliminationPreCombatTriggerPhase) return false;
			
			return true;
		}
		
		public override List<IExecution> Process(Duel duel){
			List<IExecution> executionList = new List<IExecution>();
			
			executionList.Add(new SetPhase(duel.MyPlayerNo, Phase.EliminationCombatPhase, 0));
			return executionList;
		}
	}
}
