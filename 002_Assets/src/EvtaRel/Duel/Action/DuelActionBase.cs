using System.Collections.Generic;
using Newtonsoft.Json;
using EvtaRel.Duel.Execution;

namespace EvtaRel.Duel.Action
{
  /// <summary>
  /// 플레이어의 행동. Validate 로 규칙을 검사하고, Process 로 Execution 목록을 만든다.
  /// </summary>
  public abstract class DuelActionBase : IDuelAction
  {
    protected DuelActionBase(PlayerNo playerNo)
    {
      this.playerNo = playerNo;
    }

    [JsonProperty]
    public PlayerNo playerNo { get; private set; }

    public abstract bool Validate(Duel duel);

    public abstract List<IExecution> Process(Duel duel);
  }
}
