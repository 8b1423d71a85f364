/*
 * Three UI trigger execution kinds: Cost, Trigger and CardAvailable, valued 0 to 2.
 */
namespace EvtaRel.Duel.Execution
{
  public enum UITriggerExecutionType
  {
    Cost
    ,Trigger
    ,CardAvailable
  }
}
