/*
 * Two card kinds a use can involve, with CharacterCard at zero.
 */
namespace EvtaRel.Duel
{
  public enum UseCardEnum
  {
    CharacterCard
    ,ActionCard
  }
}
