/*
 * Builds the executions that close the turn-begin phase for the side whose turn it is. It works on
 * a clone of the duel. Each group of executions (per character, per empty slot, per player
 * condition) is applied to the clone right after it is built, so later groups see the earlier
 * effects. All groups are collected in order for the real duel, and the list ends with a move to
 * the next phase.
 */
using System.Collections.Generic;
using EvtaRel.Duel.Execution;

namespace EvtaRel.Duel.Action
{
  /// <summary>
  /// 턴 시작 페이즈를 끝낸다: 차례인 플레이어의 캐릭터들이 한 턴 더 나와 있게 되고, 캐릭터/슬롯/플레이어 상태의 턴 시작 처리를 한다.
  /// </summary>
  public class DuelActionEndTurnBeginPhase : DuelActionBase
  {
    public DuelActionEndTurnBeginPhase(PlayerNo playerNo)
      : base(playerNo)
    {
    }

    public override bool Validate(Duel duel)
    {
      if (duel.TurnSide != playerNo) return false;
      if (duel.Phase != Phase.TurnBeginPhase) return false;
      return true;
    }

    public override List<IExecution> Process(Duel duel)
    {
      var executions = new List<IExecution>();
      var simulated = duel.Clone() as Duel;

      // Conditions are processed on every character on the field, whoever controls it. Only the
      // acting player's characters get their Turn raised by one.
      foreach (var slot in simulated.Battlefield.GetCharacterSlots())
      {
        var character = slot.GetCharacter();
        var characterExecutions = new List<IExecution>();
        if (character.Controller == playerNo)
        {
          characterExecutions.Add(new SetCharacterTurn(character.CardId, character.Turn + 1));
        }
        // ToArray iterates a snapshot rather than the live condition list.
        foreach (var condition in character.GetConditionList().ToArray())
        {
          characterExecutions.AddRange(condition.ProcessEndTurnBeginPhase(simulated, character.CardId));
        }
        Execute(simulated, characterExecutions);
        executions.AddRange(characterExecutions);
      }

      foreach (var slot in simulated.Battlefield.GetCharacterNotExistSlots())
      {
        var slotExecutions = new List<IExecution>();
        foreach (var condition in slot.SlotConditions.ToArray())
        {
          slotExecutions.AddRange(condition.ProcessEndTurnBeginPhase(simulated, slot.SlotEnum));
        }
        Execute(simulated, slotExecutions);
        executions.AddRange(slotExecutions);
      }

      var player = simulated.GetPlayer(playerNo);
      foreach (var condition in player.GetConditions().ToArray())
      {
        var playerExecutions = condition.ProcessEndTurnBeginPhase(simulated, player);
        Execute(simulated, playerExecutions);
        executions.AddRange(playerExecutions);
      }

      // The next phase is taken from the duel passed in, not from the modified clone.
      executions.Add(new SetPhase(playerNo, duel.GetNextPhase()));
      return executions;
    }

    /// <summary>
    /// Applies executions to the simulated duel only. The real duel receives them through the
    /// returned list.
    /// </summary>
    private static void Execute(Duel duel, List<IExecution> executions)
    {
      foreach (var execution in executions)
      {
        execution.Execute(duel);
      }
    }
  }
}
