/*
 * Four battlefield types, with Standard at zero as the default value.
 */
using Newtonsoft.Json;


namespace EvtaRel.Duel
{
  public enum BattlefieldType
  {
    Standard
    ,Blitz
    ,Elimination
    ,SlotMachine
  }
}
