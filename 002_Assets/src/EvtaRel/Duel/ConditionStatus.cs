/*
 * Three condition statuses, with Add at zero as the default.
 */
namespace EvtaRel.Duel
{
  public enum ConditionStatus
  {
    Add
    ,Activate
    ,Remove
  }
}
