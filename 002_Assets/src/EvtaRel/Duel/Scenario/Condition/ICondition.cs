/*
 * Check tests a Duel and returns whether the condition holds.
 */
using EvtaRel.Duel;


namespace EvtaRel.Duel.Scenario.Condition
{
  public interface ICondition
  {
    bool Check(Duel duel);
  }
}
