/*
 * Holds the values needed to resume a duel's flow: whose turn it is, the turn number and the
 * current phase, all fixed at construction.
 */
using EvtaRel.Duel;
using Newtonsoft.Json;

namespace EvtaRel.Snapshot
{
    /// <summary>
    /// デュエル進行に必要な値 (ターン側、ターン数、フェーズ)
    /// </summary>
    public class DuelValueSnapshotResult
    {
        [JsonProperty]
        public readonly PlayerNo turnSide;
        [JsonProperty]
        public readonly int turn;
        [JsonProperty]
        public readonly Phase phase;

        public DuelValueSnapshotResult(PlayerNo turnSide, int turn, Phase phase)
        {
            this.turnSide = turnSide;
            this.turn = turn;
            this.phase = phase;
        }
    }
}
