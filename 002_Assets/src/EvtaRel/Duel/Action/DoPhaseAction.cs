/*
 * Phase-gated action that is accepted only on the acting player's turn during the named phase, and
 * that then does nothing.
 */
using System.Collections.Generic;
using System;
using EvtaRel.Duel.Execution;

namespace EvtaRel.Duel.Action
{
    public class DoPhaseAction : DuelActionBase
    {
        private readonly Phase phase;

        public DoPhaseAction(PlayerNo playerNo, Phase phase)
            : base(playerNo)
        {
            this.phase = phase;
        }

        public override bool Validate(Duel duel)
        {
            if (duel.TurnSide != playerNo) return false;

            if (duel.Phase != phase) return false;
            
            return true;
        }

        /// <summary>
        /// An empty list means processing this action changes no duel state.
        /// </summary>
        public override List<IExecution> Process(Duel duel)
        {
            var executions = new List<IExecution>();
            
            return executions;
        }
    }
}
