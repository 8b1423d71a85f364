/*
 * Condition that is true when the chosen player's used zone holds at least one entry, judged by
 * the Count that GetUsedZone returns.
 */
using Newtonsoft.Json;
using Newtonsoft.Json.Converters;

namespace EvtaRel.Duel.Scenario.Condition
{
    public class CheckAnyCardsInUsedZone : ICondition
    {
        [JsonConverter(typeof(StringEnumConverter))]
        public PlayerNo PlayerNo;

        public bool Check(EvtaRel.Duel.Duel duel)
        {
            var player = duel.GetPlayer(PlayerNo);
            var usedZone = player.GetUsedZone();

            return usedZone.Count > 0;
        }
    }
}
