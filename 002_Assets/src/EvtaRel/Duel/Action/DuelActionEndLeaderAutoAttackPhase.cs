/*
 * Ends the leader auto-attack phase for the turn player. When the duel is a LeaderAutoAttackDuel,
 * the attack executions built for it come first, and every duel then steps to the next phase.
 */
using System;
using System.Collections.Generic;
using EvtaRel.Duel.Execution;

namespace EvtaRel.Duel.Action{
	public class DuelActionEndLeaderAutoAttackPhase : DuelActionBase {

		public DuelActionEndLeaderAutoAttackPhase(PlayerNo playerNo) : base(playerNo){}

		public override bool Validate(Duel duel){
			if(duel.TurnSide != playerNo) return false;
			if(duel.Phase != Phase.LeaderAutoAttackPhase) return false;
			
			return true;
		}
		
		public override List<IExecution> Process(Duel duel){
			List<IExecution> executionList = new List<IExecution>();
			// Other duel types skip the attack and only advance the phase.
			LeaderAutoAttackDuel leaderAutoAttackDuel = duel as LeaderAutoAttackDuel;
			if(leaderAutoAttackDuel != null){
				executionList.AddRange(LeaderAutoAttackDuelCalculator.CreateLeaderAutoAttackExecutions(leaderAutoAttackDuel, playerNo));
			}
			executionList.Add(new SetPhase(playerNo, duel.GetNextPhase(), 0));
			return executionList;
		}		
	}
}
