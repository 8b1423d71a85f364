/*
 * Seven action-log kinds, explicitly int-backed, numbered 0 to 6 in declaration order.
 */
namespace EvtaRel.Duel
{
  public enum ActionLogType : int
  {
    Recruit
    ,Move
    ,ActionCard
    ,Discard
    ,AlloutAttack
    ,KnockOut
    ,Defeat
  }
}
