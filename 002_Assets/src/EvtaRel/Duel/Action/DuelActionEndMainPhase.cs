/*
 * Ends the main phase for the turn player and records in the TurnTimeout flag whether it ended by
 * timeout. EndEveryTurnTriggerPhase reads that flag's count to pick the time limit for a later
 * turn.
 */
using System;
using System.Collections.Generic;
using Newtonsoft.Json;
using EvtaRel.Duel.Execution;

namespace EvtaRel.Duel.Action{
	public class DuelActionEndMainPhase : DuelActionBase {
		/// <summary>
		/// Marked for JSON so this private value is kept when the action is serialized.
		/// </summary>
		[JsonProperty] private bool byTimeout;

		public DuelActionEndMainPhase(PlayerNo playerNo, bool byTimeout) : base(playerNo){
			this.byTimeout = byTimeout;
		}

		public override bool Validate(Duel duel){
			if(duel.TurnSide != playerNo) return false;
			if(duel.Phase != Phase.MainPhase) return false;
			
			return true;
		}
		
		public override List<IExecution> Process(Duel duel){
			List<IExecution> executionList = new List<IExecution>();
			if(byTimeout){
				executionList.Add(new SetPlayerFlag(playerNo, PlayerFlag.TurnTimeout, -1));
			}else{
				executionList.Add(new ResetPlayerFlag(playerNo, PlayerFlag.TurnTimeout));
			}
			executionList.Add(new SetPhase(playerNo, duel.GetNextPhase(), 0));
			return executionList;
		}
	}
}
