/*
 * Condition that is true when a player's use-card records under the DiscardCard key outnumber
 * Count.
 */
using System.Collections.Generic;
using Newtonsoft.Json;

namespace EvtaRel.Duel.Scenario.Condition
{
    public class IsDiscardCountGreaterThen : ICondition
    {
        [JsonProperty]
        public PlayerNo PlayerNo;

        [JsonProperty]
        public int Count;

        public IsDiscardCountGreaterThen()
        {
        }

        /// <summary>
        /// The comparison is strict: with Count 2, three DiscardCard records are needed before the
        /// condition is true.
        /// </summary>
        public bool Check(Duel duel)
        {
            Player player = duel.GetPlayer(PlayerNo);
            List<string> list = player.UseCardRecords.GetList(new List<string>() { "DiscardCard" });

            return list.Count > this.Count;
        }

        
    }
}
