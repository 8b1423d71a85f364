/*
 * Eleven targeting orders; All is zero, so an unset TargetOrder means All.
 */
namespace EvtaRel.Duel
{
  public enum TargetOrder
  {
    All
    ,Random
    ,RandomAllowOverlap
    ,Nearest
    ,MaximumHp
    ,MinimumHp
    ,MaximumAttack
    ,MinimumAttack
    ,FarFirst
    ,NearFirst
    ,MinimumTarget
  }
}
