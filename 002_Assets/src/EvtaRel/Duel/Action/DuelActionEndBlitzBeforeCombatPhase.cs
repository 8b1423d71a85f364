/*
 * One player's request to leave the blitz before-combat phase, settled as a two-player handshake.
 * The first player to send it only gets its own SlotReady flag. When the second player sends it,
 * the opponent is already ready, so both flags are cleared, characters are sorted if either side
 * needs it, and the phase moves to BlitzCombatPhase. Validate rejects requests that carry a phase
 * or turn different from the current ones, so a request left from an earlier turn has no effect.
 */
using Newtonsoft.Json;
using System.Collections.Generic;
using EvtaRel.Duel.Execution;

namespace EvtaRel.Duel.Action
{
    class DuelActionEndBlitzBeforeCombatPhase : DuelActionBase
    {
        [JsonProperty] readonly Phase phase;
        [JsonProperty] readonly int turn;
        public DuelActionEndBlitzBeforeCombatPhase(PlayerNo playerNo, Phase phase, int turn) : base(playerNo)
        {
            this.phase = phase;
            this.turn = turn;
        }

        public override bool Validate(Duel duel)
        {
            if (duel.Phase != Phase.BlitzBeforeCombatPhase)
            {
                return false;
            }
            // Besides being in BlitzBeforeCombatPhase, the phase and turn carried in the action
            // must match the duel's current ones.
            if (duel.Phase != phase)
            {
                return false;
            }
            if (duel.Turn != turn)
            {
                return false;
            }
            return true;
        }

        public override List<IExecution> Process(Duel duel)
        {
            var executions = new List<IExecution>();
            var oppositePlayerSlotReady = duel.GetPlayer(playerNo.GetOppositePlayerNo()).HasFlag(PlayerFlag.SlotReady);
            if (oppositePlayerSlotReady)
            {
                executions.Add(new ResetPlayerFlag(playerNo.GetOppositePlayerNo(), PlayerFlag.SlotReady));
                executions.Add(new ResetPlayerFlag(playerNo, PlayerFlag.SlotReady));

                var needToSortCharacter = false;
                // Both players are checked, but a single sort pass for the whole duel runs if
                // either one needs sorting.
                duel.ForeachPlayer(player =>
                {
                    var needToSort = BlitzDuelCalculator.NeedToSortCharacter(duel, player.PlayerNo);
                    if (needToSort)
                    {
                        needToSortCharacter = true;
                    }
                });
                if (needToSortCharacter)
                {
                    executions.AddRange(BlitzDuelCalculator.CreateSortCharacterExecutions(duel));
                }

                // The phase is set on behalf of the turn side, not the player who sent the action.
                executions.Add(new SetPhase(duel.TurnSide, Phase.BlitzCombatPhase));
            }
            else
            {
                // Only this player is marked ready; the phase stays until the opponent sends the
                // same action.
                executions.Add(new SetPlayerFlag(playerNo, PlayerFlag.SlotReady, -1));
            }
            return executions;
        }
    }
}
