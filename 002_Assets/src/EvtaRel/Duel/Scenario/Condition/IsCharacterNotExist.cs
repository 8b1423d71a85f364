/*
 * Scenario condition that returns the opposite of IsCharacterExist for every input. With SlotEnum
 * set it checks that slot alone; without it, it passes only when FindSlots finds no slot for
 * CharacterName.
 */
using EvtaRel.Duel;
using Newtonsoft.Json;
using Newtonsoft.Json.Converters;
using Melvezo;
using System.Collections.Generic;
namespace EvtaRel.Duel.Scenario.Condition
{

    public class IsCharacterNotExist : ICondition
    {
        [JsonProperty]
        public string CharacterName;

        [JsonProperty, JsonConverter(typeof(StringEnumConverter))]
        public SlotEnum? SlotEnum;

        public IsCharacterNotExist()
        {
        }

        public bool Check(Duel duel)
        {
            if(SlotEnum != null)
            {
                var slot = duel.Battlefield.GetSlot(SlotEnum.Value);
                var character = slot.GetCharacter();

                if (CharacterName.IsNullOrEmpty())
                {
                    return character == null;
                }
                else
                {
                    // With a name given, a slot holding a different character also counts as the
                    // character not existing.
                    return character == null || character.Name != CharacterName;
                }
            }
            else
            {
                List<Slot> searchResult = duel.Battlefield.FindSlots(CharacterName);
                bool not_valid;


                // A list count is never negative, so this is true only when no slot matched.
                not_valid = searchResult.Count <= 0;

                return not_valid;
            }
        
        }
    }
}
