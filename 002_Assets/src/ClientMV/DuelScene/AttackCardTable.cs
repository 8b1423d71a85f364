/*
 * Combatant data kinds. Character is the default value, and None is 2.
 */
using EvtaRel.Data;
using EvtaRel.Duel;

namespace ClientMV.DuelScene
{
  public enum CombatDataType
  {
    Character,
    Leader,
    None
  }
}
