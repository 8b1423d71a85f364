/*
 * Whether a hand-card cost change adds to the cost or sets it outright.
 */
namespace EvtaRel.Duel.Execution
{
  public enum HandCardCostModifyType
  {
    Add
    ,Set
  }
}
