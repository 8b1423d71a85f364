/*
 * Condition that is true when the chosen player's used zone count is zero or below, the exact
 * inverse of the any-cards check.
 */
using Newtonsoft.Json;
using Newtonsoft.Json.Converters;

namespace EvtaRel.Duel.Scenario.Condition
{
    public class CheckEmptyInUsedZone : ICondition
    {
        [JsonConverter(typeof(StringEnumConverter))]
        public PlayerNo PlayerNo;

        public bool Check(EvtaRel.Duel.Duel duel)
        {
            var player = duel.GetPlayer(PlayerNo);
            var usedZone = player.GetUsedZone();

            return usedZone.Count <= 0;
        }
    }
}
