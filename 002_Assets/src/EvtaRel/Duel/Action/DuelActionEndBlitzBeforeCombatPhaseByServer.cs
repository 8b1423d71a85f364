/*
 * A server-issued version of ending the blitz before-combat phase that skips the readiness
 * handshake. It checks only the current phase, not the turn, and does no character sorting.
 */
using Newtonsoft.Json;
using System.Collections.Generic;
using EvtaRel.Duel.Execution;

namespace EvtaRel.Duel.Action
{
    class DuelActionEndBlitzBeforeCombatPhaseByServer : DuelActionBase
    {
        [JsonProperty] readonly Phase phase;
        public DuelActionEndBlitzBeforeCombatPhaseByServer(PlayerNo playerNo, Phase phase) : base(playerNo)
        {
            this.phase = phase;
        }

        public override bool Validate(Duel duel)
        {
            if (duel.Phase != Phase.BlitzBeforeCombatPhase)
            {
                return false;
            }
            if (duel.Phase != phase)
            {
                return false;
            }
            return true;
        }

        /// <summary>
        /// Clears both players' SlotReady flags whatever their state, so a later handshake starts
        /// fresh, then hands the combat phase to the turn side.
        /// </summary>
        public override List<IExecution> Process(Duel duel)
        {
            var executions = new List<IExecution>();
            executions.Add(new ResetPlayerFlag(playerNo.GetOppositePlayerNo(), PlayerFlag.SlotReady));
            executions.Add(new ResetPlayerFlag(playerNo, PlayerFlag.SlotReady));
            executions.Add(new SetPhase(duel.TurnSide, Phase.BlitzCombatPhase));
            return executions;
        }
    }
}
