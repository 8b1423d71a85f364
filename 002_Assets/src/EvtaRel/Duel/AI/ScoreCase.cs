/*
 * Fourteen score cases: OpponentLeaderHp first, then six My cases and six Opponent cases in
 * matching order, so each Opponent member's value is its My counterpart plus six, and
 * ActionCardRemains last.
 */
namespace EvtaRel.Duel.AI
{
  public enum ScoreCase
  {
    OpponentLeaderHp
    ,MyCharacterAttack
    ,MyCharacterHp
    ,MyNeighbor
    ,MyNeighborEnemy
    ,MyResourceCount
    ,MyMatchableCount
    ,OpponentCharacterAttack
    ,OpponentCharacterHp
    ,OpponentNeighbor
    ,OpponentNeighborEnemy
    ,OpponentResourceCount
    ,OpponentMatchableCount
    ,ActionCardRemains
  }
}
