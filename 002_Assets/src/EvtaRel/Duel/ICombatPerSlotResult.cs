/*
 * The combat result for one slot: the attacking and defending players, the attacker's character
 * result, and the executions the slot produces.
 */
using System.Collections.Generic;

using EvtaRel.Duel.Execution;


namespace EvtaRel.Duel
{
  public interface ICombatPerSlotResult
  {
    PlayerNo AttackerPlayerNo { get; }
    PlayerNo DefenderPlayerNo { get; }

    CombatCharacterResult Attacker { get; }

    List<IExecution> SlotExecutions { get; }
  }
}
