/*
 * Sixteen AI modes with no explicit values, so each takes its declaration index, and inserting or
 * reordering members shifts the integer of every later one.
 */
namespace EvtaRel.Duel.AI
{
  public enum AIMode
  {
    Default
    ,Campaign
    ,Comics
    ,Arena
    ,Challenge
    ,SpecialOps
    ,AIPractice
    ,TurnSkip
    ,Disable
    ,OnlyMove
    ,DirectAttack
    ,Infinity
    ,Infinity_NoRecruit
    ,ServerPlayer
    ,ArenaPlayer
    ,CardPickGraphAlgoEasyBoss
  }
}
