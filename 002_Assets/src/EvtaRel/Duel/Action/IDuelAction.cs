/*
 * A duel action names its acting player, checks itself against a Duel with Validate, and Process
 * turns it into a list of executions; AI-usable actions can also compare themselves.
 */
using System.Collections.Generic;
using Newtonsoft.Json;
using EvtaRel.Duel.Execution;


namespace EvtaRel.Duel.Action
{
  public interface IDuelAIUsableAction
  {
    bool IsSameAction(IDuelAIUsableAction action);
  }

  public interface IDuelAction
  {
    [JsonProperty]
    PlayerNo playerNo { get; }

    List<IExecution> Process(Duel duel);
    bool Validate(Duel duel);
  }
}
