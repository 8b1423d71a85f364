/*
 * Scenario condition that passes when the number of slots GetCharacterSlots returns for PlayerNo
 * is strictly above Count: with Count 2, three slots pass and two do not.
 */
using Newtonsoft.Json;
using Newtonsoft.Json.Converters;
using System.Collections.Generic;
namespace EvtaRel.Duel.Scenario.Condition
{

    public class IsPlayersCharactersGreaterThan : ICondition
    {
        [JsonProperty, JsonConverter(typeof(StringEnumConverter))]
        public PlayerNo PlayerNo;

        [JsonProperty]
        public int Count;

        public IsPlayersCharactersGreaterThan()
        {
        }

        public bool Check(Duel duel)
        {
            List<Slot> slots = duel.Battlefield.GetCharacterSlots(PlayerNo);
            return slots.Count > Count;
        }
    }
}
