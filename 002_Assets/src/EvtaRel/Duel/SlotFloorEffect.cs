/*
 * Slot floor effects, written by name in JSON, with Normal at zero.
 */
using Newtonsoft.Json;


namespace EvtaRel.Duel
{
  [JsonConverter(typeof(Newtonsoft.Json.Converters.StringEnumConverter))]
  public enum SlotFloorEffect
  {
    Normal
    ,Flame
    ,Ice
  }
}
