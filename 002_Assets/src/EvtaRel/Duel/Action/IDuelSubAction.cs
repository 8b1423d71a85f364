/*
 * Filters for which side a target belongs to and how one is picked.
 */
namespace EvtaRel.Duel.Action
{
  public enum PlayerFilter
  {
    Enemy
    ,Ally
    ,All
  }

  public enum TargetFilter
  {
    AI
    ,LowestHp
    ,HighestHp
    ,LowestAttack
    ,HighestAttack
    ,Random
  }
}
