/*
 * Ends the every-turn trigger phase by moving to the next phase. In PvP duels it also starts the
 * turn timer, with a limit taken from the duel's turn time table.
 */
using System;
using System.Collections.Generic;
using EvtaRel.Duel.Execution;

namespace EvtaRel.Duel.Action{
	internal class EndEveryTurnTriggerPhase : DuelActionBase {
		
		public EndEveryTurnTriggerPhase(PlayerNo playerNo) : base(playerNo){}

		public override bool Validate(Duel duel){
			if(duel.TurnSide != playerNo) return false;
			if(duel.Phase != Phase.EveryTurnTriggerPhase) return false;
			
			return true;
		}
		
		public override List<IExecution> Process(Duel duel){
			List<IExecution> executionList = new List<IExecution>();
			executionList.Add(new SetPhase(playerNo, duel.GetNextPhase(), 0));
			
			if(duel.DuelType.IsPvp()){
				Player player = duel.GetPlayer(playerNo);
				// The TurnTimeout flag count picks the table entry and is capped at the last one,
				// so with three entries a count of 5 still uses entry 2.
				int flagCount = Math.Min(player.GetFlagCount(PlayerFlag.TurnTimeout), duel.TurnTimeTable.Count - 1);
				int timeout = duel.TurnTimeTable[flagCount];
				executionList.Add(new StartTurnTimer(DateTime.UtcNow + TimeSpan.FromSeconds(timeout), timeout));
			}
			return executionList;
		}
	}
}
