/*
 * Flags for a single slot, serialized by name through StringEnumConverter, with DisableRecruit at
 * zero as the default value.
 */
using Newtonsoft.Json;


namespace EvtaRel.Duel
{
  [JsonConverter(typeof(Newtonsoft.Json.Converters.StringEnumConverter))]
  public enum SlotFlag
  {
    DisableRecruit
    ,DisableMoveTo
    ,DisableMoveFrom
    ,DisableActionCard
    ,LockedSlot
    ,ReserveLockSlot
    ,Recruited

    ,DisableMoveAfterAttack

    ,DisableMoveToWithoutCharacter
  }
}
