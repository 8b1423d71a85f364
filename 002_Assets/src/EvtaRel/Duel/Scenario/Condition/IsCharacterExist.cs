/*
 * Scenario condition that is true when a character is present. With SlotEnum set, only that slot
 * is checked: any character passes if CharacterName is null or empty, otherwise the name must
 * match exactly. Without SlotEnum, the whole battlefield is searched by name and the check passes
 * if at least one slot matches.
 */
using System.Collections.Generic;
using EvtaRel.Duel;
using Newtonsoft.Json;
using Newtonsoft.Json.Converters;
using Melvezo;
namespace EvtaRel.Duel.Scenario.Condition
{
    public class IsCharacterExist : ICondition
    {
        [JsonProperty]
        public string CharacterName;

        [JsonProperty, JsonConverter(typeof(StringEnumConverter))]
        public SlotEnum? SlotEnum;

        public IsCharacterExist()
        {
        }

        public bool Check(Duel duel)
        {
            if (SlotEnum != null)
            {
                var slot = duel.Battlefield.GetSlot(SlotEnum.Value);
                // The slot is assumed non-null; a null character is treated as an empty slot
                // below.
                var character = slot.GetCharacter();

                if (CharacterName.IsNullOrEmpty())
                {
                    return character != null;
                }
                else
                {
                    return character != null && character.Name == CharacterName;
                }
            }
            else
            {
                List<Slot> searchResult = duel.Battlefield.FindSlots(CharacterName);
                bool valid;

                valid = searchResult.Count > 0;
                if (SlotEnum != null)
                {
                    valid = valid && searchResult[0].SlotEnum == SlotEnum.Value;
                }

                return valid;
            }
        }
    }
}
