/*
 * Scenario condition that passes when GetCharacterSlots returns strictly fewer slots than Count:
 * with Count 2, one slot passes and two do not; Count 0 never passes.
 */
using Newtonsoft.Json;
using Newtonsoft.Json.Converters;
using System.Collections.Generic;
namespace EvtaRel.Duel.Scenario.Condition
{

    public class IsPlayersCharactersLessThan : ICondition
    {
        [JsonProperty, JsonConverter(typeof(StringEnumConverter))]
        public PlayerNo PlayerNo;

        [JsonProperty]
        public int Count;

        public IsPlayersCharactersLessThan()
        {
        }

        public bool Check(Duel duel)
        {
            List<Slot> slots = duel.Battlefield.GetCharacterSlots(PlayerNo);
            return slots.Count < Count;
        }
    }
}
