/*
 * Ends the draw phase for the turn player. Unless auto-draw is turned off for the whole duel or
 * for this player, Process queues draws that refill the hand, then clears the hand-replace flag.
 * In every case it then queues the move to the next phase.
 */
using System;
using System.Collections.Generic;
using EvtaRel.Duel.Execution;

namespace EvtaRel.Duel.Action{
	public class DuelActionEndDrawPhase : DuelActionBase {

		public DuelActionEndDrawPhase(PlayerNo playerNo) : base(playerNo){}

		public override bool Validate(Duel duel){
			if(duel.TurnSide != playerNo) return false;
			if(duel.Phase != Phase.DrawPhase) return false;
			
			return true;
		}
		
		public override List<IExecution> Process(Duel duel){
			List<IExecution> executionList = new List<IExecution>();
			Player player = duel.GetPlayer(playerNo);
			if(!(duel.Flags.Contains(DuelFlag.DisableAutoDraw)|| player.HasFlag(PlayerFlag.DisableAutoDraw))){
				List<IExecution> executionListDraw = new List<IExecution>();
				Hand hand = player.GetHand();
				// Draws the gap up to the limit: with a limit of 5 and 3 cards in hand, it draws
				// 2.
				int drawNum = hand.MaxHandAfterDraw - hand.Count; 
				executionListDraw.AddRange(DuelCalculator.CreateDrawCardExecutions(duel, playerNo, drawNum, false));
				executionListDraw.Add(new RemoveHandCardReplaceFlag(playerNo));
				executionList.AddRange(executionListDraw);
			}
			executionList.Add(new SetPhase(playerNo, duel.GetNextPhase(), 0));
			return executionList;
		}
	}
}
