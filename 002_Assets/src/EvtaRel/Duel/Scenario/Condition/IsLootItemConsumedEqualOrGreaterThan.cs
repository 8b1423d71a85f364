/*
 * Condition that looks up the player's Records entry for ObjectiveType.AcquireLoot keyed by LootId
 * and passes when it is at least ItemCount, so with ItemCount 3 a recorded 3 already passes.
 */
using Newtonsoft.Json;
using Newtonsoft.Json.Converters;

namespace EvtaRel.Duel.Scenario.Condition
{
    public class IsLootItemConsumedEqualOrGreaterThan : ICondition
    {
        [JsonConverter(typeof(StringEnumConverter))]
        public PlayerNo PlayerNo;

        [JsonProperty]
        public string LootId;

        [JsonProperty]
        public int ItemCount;

        public bool Check(EvtaRel.Duel.Duel duel)
        {
            var player = duel.GetPlayer(PlayerNo);
            var itemCount = player.Records.Get(ObjectiveType.AcquireLoot, LootId);
            return itemCount >= ItemCount;
        }
    }
}
