using Newtonsoft.Json;

namespace EvtaRel.Duel.Execution
{
  /// <summary>
  /// 손패 카드가 다른 카드의 효과로 사용 불가/가능해졌음을 손패 UI 에 보여주는 기록. CardDesc.HandCardUIExecutions 에 남는다.
  /// </summary>
  public class HandCardCardAvailableUIExecution : HandCardUIExecution
  {
    [JsonProperty]
    public readonly bool IsLocked;

    [JsonConstructor]
    public HandCardCardAvailableUIExecution(int sourceCardId, string sourceCardName, int targetCardId, bool isLocked)
      : base(sourceCardId, sourceCardName, targetCardId)
    {
      IsLocked = isLocked;
    }

    /// <summary>
    /// 사용 불가가 걸리면 표시를 붙이고, 풀리면 뗀다
    /// </summary>
    public override bool IsAdd
    {
      get { return IsLocked; }
    }

    /// <summary>
    /// 같은 카드가 같은 대상에 건 효과인지
    /// </summary>
    public bool IsSameExecution(HandCardCardAvailableUIExecution other)
    {
      return other != null && SourceCardId == other.SourceCardId && TargetCardId == other.TargetCardId;
    }
  }
}
