/*
 * Presentation kinds; SlotMachineStart is an alias of StartSlotMachine, and both have value 1, so
 * they compare equal.
 */
using Newtonsoft.Json;


namespace EvtaRel.Duel
{
  [JsonConverter(typeof(Newtonsoft.Json.Converters.StringEnumConverter))]
  public enum PresentationType
  {
    BlitzModeStart
    ,StartSlotMachine
    ,SlotMachineStart = StartSlotMachine
  }
}
