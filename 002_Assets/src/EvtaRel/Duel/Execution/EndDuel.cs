/*
 * Ends the duel through Duel.EndDuel with the winner, end time and forced-loss flag. IsConcede and
 * Delay are only carried in the record and are not passed on.
 */
using System;
using Newtonsoft.Json;

namespace EvtaRel.Duel.Execution
{
    /// <summary>
    /// 듀얼을 winner 의 승리로 끝낸다.
    /// </summary>
    public class EndDuel : ExecutionBase
    {
        [JsonProperty]
        public readonly PlayerNo Winner;
        [JsonProperty]
        public readonly DateTime DuelEndTime;
        [JsonProperty]
        public readonly bool IsForceLose;
        [JsonProperty]
        public readonly bool IsConcede;
        [JsonProperty]
        public readonly float Delay;

        /// <summary>
        /// isConcede and delay default to false and 0, so callers can leave them out.
        /// </summary>
        [JsonConstructor]
        public EndDuel(PlayerNo winner, DateTime duelEndTime, bool isForceLose, bool isConcede = false, float delay = 0f)
        {
            Winner = winner;
            DuelEndTime = duelEndTime;
            IsForceLose = isForceLose;
            IsConcede = isConcede;
            Delay = delay;
        }

        public override void Execute(Duel duel)
        {
            duel.EndDuel(Winner, DuelEndTime, IsForceLose);
        }
    }
}
