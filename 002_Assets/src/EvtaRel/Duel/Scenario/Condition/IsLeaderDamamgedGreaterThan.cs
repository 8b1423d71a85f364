/*
 * Condition that reads the player's UseCardRecords under the single-entry key list "LeaderDamaged"
 * and passes only when that value is strictly greater than Damage, so a recorded 100 against
 * Damage 100 gives false.
 */
using Newtonsoft.Json;
using Newtonsoft.Json.Converters;
using System.Collections.Generic;

namespace EvtaRel.Duel.Scenario.Condition
{
    public class IsLeaderDamamgedGreaterThan : ICondition
    {
        [JsonConverter(typeof(StringEnumConverter))]
        public PlayerNo PlayerNo;

        [JsonProperty]
        public int Damage;

        public bool Check(EvtaRel.Duel.Duel duel)
        {
            var player = duel.GetPlayer(PlayerNo);
            var key = new List<string>()
            {
                "LeaderDamaged",
            };
            var value = player.UseCardRecords.Get(key);
            return value > Damage;
        }
    }
}
