/*
 * Condition that compares a player's ResourceCount with Resource strictly: with Resource 3, a
 * count of 4 gives true and a count of 3 gives false.
 */
using Newtonsoft.Json;

namespace EvtaRel.Duel.Scenario.Condition
{
    public class IsResourceGreaterThen : ICondition
    {
        [JsonProperty]
        public PlayerNo PlayerNo;

        [JsonProperty]
        public int Resource;

        public IsResourceGreaterThen()
        {
        }

        public bool Check(Duel duel)
        {
            Player player = duel.GetPlayer(PlayerNo);
            return player.ResourceCount > Resource;
        }
    }
}
