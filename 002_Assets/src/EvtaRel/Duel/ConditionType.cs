/*
 * Three condition kinds, with Normal at zero as the default value.
 */
namespace EvtaRel.Duel
{
  public enum ConditionType
  {
    Normal
    ,Trap
    ,EveryTurn
  }
}
