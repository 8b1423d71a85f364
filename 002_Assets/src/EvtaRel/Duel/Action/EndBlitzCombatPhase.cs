using System.Collections.Generic;
using EvtaRel.Duel.Execution;

namespace EvtaRel.Duel.Action
{
  /// <summary>
  /// 블리츠: 전투 페이즈를 끝낸다. 양쪽 캐릭터가 부딪치고 남은 캐릭터가 리더를 공격한 뒤 다음 라운드로 간다.
  /// </summary>
  public class EndBlitzCombatPhase : DuelActionBase
  {
    public EndBlitzCombatPhase(PlayerNo playerNo)
      : base(playerNo)
    {
    }

    public override bool Validate(Duel duel)
    {
      return duel.TurnSide == playerNo && duel.Phase == Phase.BlitzCombatPhase;
    }

    public override List<IExecution> Process(Duel duel)
    {
      var executions = new List<IExecution>();
      executions.AddRange(BlitzDuelCalculator.CreateAttackPhaseExecutions(duel));
      executions.Add(new SetPhase(playerNo, duel.GetNextPhase(Phase.BlitzCombatPhase)));
      return executions;
    }
  }
}
