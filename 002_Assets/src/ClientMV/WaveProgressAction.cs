/*
 * Checks a duel wave's win and lose objectives and turns the outcome into executions. Reaching
 * lose adds an end-wave step, and reaching win adds a phase change to the start of the turn. Any
 * objective that reports an update also adds a refreshed progress text. The action validates only
 * while a wave exists that has not ended.
 */
using EvtaRel;
using EvtaRel.Duel;
using EvtaRel.Duel.Objective;
using EvtaRel.Duel.Action;
using EvtaRel.Duel.Execution;
using Melvezo;
using System;
using System.Collections.Generic;
using System.Text;

namespace ClientMV
{
	internal class WaveProgressAction : DuelActionBase
	{
		public WaveProgressAction(PlayerNo playerNo) : base(playerNo)
		{
		}

		public override bool Validate(Duel duel)
		{
			if (duel.Wave != null && !duel.Wave.IsEndWave)
				return true;

			return false;
		}
		
		public override List<IExecution> Process(Duel duel)
		{
            var executions = new List<IExecution>();
            var isUpdated = false;
            // Each flag starts true only if its list is non-empty, so an empty list never produces
            // a win or a loss.
            bool isWin = ((duel.Wave.ObjectiveToWin.Count > 0));
            bool isLose = ((duel.Wave.ObjectiveToLose.Count > 0));

            // The loop stops at the first objective whose Update returns true. A not-yet-ended
            // objective met earlier clears the flag, but the updated objective ending sets it
            // again. For example, with two win objectives where the first updates and ends, isWin
            // is true.
            foreach (var objective in duel.Wave.ObjectiveToWin) // 승리 조건을 체크
            {
                // 모든 ObjectiveToWin은 한번에 끝나야 승리로 인정
                if (objective.IsEndWave() == false)
                {
                    isWin = false;
                }

                if (objective.Update(duel))
                {
                    isUpdated = true;

                    if (objective.IsEndWave())
                    {
                        isWin = true;
                    }

                    break;
                }
            }

            foreach (var objective in duel.Wave.ObjectiveToLose) // 실패 조건을 체크
            {
                // 모든 IsEndWave은 한번에 끝나야 실패로 인정
                if (objective.IsEndWave() == false)
                {
                    isLose = false;
                }

                if (objective.Update(duel))
                {
                    isUpdated = true;

                    if (objective.IsEndWave())
                    {
                        isLose = true;
                    }

                    break;
               }
            }
            
            if (isLose || isWin)
            {
                if (isLose)
                {
                    // EndWave receives isWin, which is false here unless win and lose were both
                    // reached in the same pass.
                    executions.Add(new EndWave(duel.Wave.No, isWin));
                }
                    
                if (isWin)
                {
                    executions.Add(new SetPhase(duel.MyPlayerNo, Phase.TurnBeginPhase, 0));
                }
            }

            if (isUpdated)
            {
                // The turn text is clamped to at least 1, so a wave turn of 0 shows as "1".
                string turn = $"{Math.Max(duel.WaveTurn, 1)}";

                StringBuilder winString = new StringBuilder();
                foreach (var obj in duel.Wave.ObjectiveToWin)
                {
                    winString.AppendLine(obj.GetProgress());
                }

                StringBuilder loseString = new StringBuilder();
                foreach (var obj in duel.Wave.ObjectiveToLose)
                {
                    loseString.AppendLine(obj.GetProgress());
                }
                
                executions.Add(new UpdateWaveProgress(turn, winString.ToString(), loseString.ToString()));
            }

            return executions;
		}
	}
}
