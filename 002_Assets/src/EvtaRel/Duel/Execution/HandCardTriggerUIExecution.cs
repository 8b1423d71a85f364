using Newtonsoft.Json;
using Newtonsoft.Json.Converters;

namespace EvtaRel.Duel.Execution
{
  /// <summary>
  /// 손패 카드의 트리거가 다른 카드의 효과로 바뀌었음(침묵, 일회용)을 손패 UI 에 보여주는 기록
  /// </summary>
  public class HandCardTriggerUIExecution : HandCardUIExecution
  {
    [JsonProperty, JsonConverter(typeof(StringEnumConverter))]
    public readonly HandCardTriggerModifyType ModifyType;

    [JsonConstructor]
    public HandCardTriggerUIExecution(int sourceCardId, string sourceCardName, int targetCardId, HandCardTriggerModifyType modifyType)
      : base(sourceCardId, sourceCardName, targetCardId)
    {
      ModifyType = modifyType;
    }
  }
}
