/*
 * Main-phase action that restarts the turn timer, giving the remaining main-phase time plus three
 * seconds. It does not check whose turn it is.
 */
using System.Collections.Generic;
using System;
using EvtaRel.Duel.Execution;

namespace EvtaRel.Duel.Action
{
    // 타이머를 새로시작하는 액션
    public class DuelActionRestartTurnTimer : DuelActionBase
    {
        public DuelActionRestartTurnTimer(PlayerNo playerNo)
            : base(playerNo)
        {
        }

        public override bool Validate(Duel duel)
        {
            if (duel.Phase != Phase.MainPhase)
                return false;


            return true;
        }

        public override List<IExecution> Process(Duel duel)
        {
            var executions = new List<IExecution>();

            // With 10 seconds left the timer restarts at 13. If the end time has already passed,
            // timeLeft is negative, so 2 seconds over gives 1.
            var timeLeft = duel.MainPhaseEndTime - DateTime.UtcNow;

            executions.Add(new RestartTurnTimer(playerNo, (float)timeLeft.TotalSeconds + 3f));

            return executions;
        }
    }
}
