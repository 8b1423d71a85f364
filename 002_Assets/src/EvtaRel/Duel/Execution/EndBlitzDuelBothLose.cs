/*
 * Execution that ends the duel through DuelCalculator.EndDuel at the stored end time. It passes
 * PlayerNo.Neutral instead of either player, together with false.
 */
using System;
using Newtonsoft.Json;

namespace EvtaRel.Duel.Execution
{
    internal class EndBlitzDuelBothLose : ExecutionBase
    {
        [JsonProperty] public readonly DateTime DuelEndTime;

        [JsonConstructor]
        public EndBlitzDuelBothLose(DateTime duelEndTime)
        {
            DuelEndTime = duelEndTime;
        }

        public override void Execute(Duel duel)
        {
            DuelCalculator.EndDuel(duel, PlayerNo.Neutral, DuelEndTime, false);
        }
    } // class
} // namespace
