/*
 * Execute applies one step to a Duel and returns nothing; IDuelAction.Process produces lists of
 * these.
 */
namespace EvtaRel.Duel.Execution
{
  public interface IExecution
  {
    void Execute(Duel duel);
  }
}
