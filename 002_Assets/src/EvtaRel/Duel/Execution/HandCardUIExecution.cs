using EvtaRel.Data;
using Newtonsoft.Json;

namespace EvtaRel.Duel.Execution
{
  /// <summary>
  /// 다른 카드(SourceCardId)의 효과가 손패 카드(TargetCardId)에 걸렸음을 손패 UI 에 보여주는 기록들의 바탕
  /// </summary>
  public abstract class HandCardUIExecution : ExecutionBase
  {
    [JsonProperty]
    public readonly int SourceCardId;

    [JsonProperty]
    public readonly string SourceCardName;

    [JsonProperty]
    public readonly int TargetCardId;

    protected HandCardUIExecution(int sourceCardId, string sourceCardName, int targetCardId)
    {
      SourceCardId = sourceCardId;
      SourceCardName = sourceCardName;
      TargetCardId = targetCardId;
    }

    /// <summary>
    /// 손패 UI 변화를 보여주는 소스 카드의 트리거 연출 종류
    /// </summary>
    [JsonIgnore]
    public TriggerType TriggerType
    {
      get { return TriggerType.UIChanged; }
    }

    /// <summary>
    /// 손패 카드에 효과 표시를 붙이는지(true), 떼는지(false)
    /// </summary>
    [JsonIgnore]
    public virtual bool IsAdd
    {
      get { return true; }
    }
  }
}
