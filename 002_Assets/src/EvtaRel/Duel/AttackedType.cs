/*
 * Eight attack sources; None comes last with value 7, so default(AttackedType) is Battle.
 */
namespace EvtaRel.Duel
{
  public enum AttackedType
  {
    Battle
    ,EventCard
    ,Trigger
    ,Debuff
    ,SlotDamage
    ,Collision
    ,LeaderSkill
    ,None
  }
}
