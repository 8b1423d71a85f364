/*
 * Board slots 1 to 24, written to JSON as names through StringEnumConverter.
 */
using Newtonsoft.Json;
using Newtonsoft.Json.Converters;

namespace EvtaRel
{
    [JsonConverter(typeof(StringEnumConverter))]
    public enum SlotEnum {
        /// <summary>
        /// Slot1 has the value 0, so a zero-based index i gives slot i+1; for example, 5 gives
        /// Slot6.
        /// </summary>
        Slot1,
        Slot2,
        Slot3,
        Slot4,
        Slot5,
        Slot6,
        Slot7,
        Slot8,
        Slot9,
        Slot10,
        Slot11,
        Slot12,
        Slot13,
        Slot14,
        Slot15,
        Slot16,
        Slot17,
        Slot18,
        Slot19,
        Slot20,
        Slot21,
        Slot22,
        Slot23,
        Slot24
    }
}
