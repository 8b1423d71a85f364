/*
 * Scenario condition that passes only when the number of slots GetCharacterSlots returns for
 * PlayerNo equals Count exactly: with Count 2, three returned slots fail and two pass.
 */
using Newtonsoft.Json;
using Newtonsoft.Json.Converters;
using Melvezo;
using System.Collections.Generic;
namespace EvtaRel.Duel.Scenario.Condition
{

    public class IsPlayersCharactersEqualsTo : ICondition
    {
        [JsonProperty, JsonConverter(typeof(StringEnumConverter))]
        public PlayerNo PlayerNo;

        [JsonProperty]
        public int Count;

        public IsPlayersCharactersEqualsTo()
        {
        }

        public bool Check(Duel duel)
        {
            List<Slot> slots = duel.Battlefield.GetCharacterSlots(PlayerNo);
            return slots.Count == Count;
        }
    }
}
