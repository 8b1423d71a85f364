using Newtonsoft.Json;
using Newtonsoft.Json.Converters;

namespace EvtaRel.Duel.Execution
{
  /// <summary>
  /// 손패 카드의 비용이 다른 카드의 효과로 바뀌었음을 손패 UI 에 보여주는 기록
  /// </summary>
  public class HandCardCostUIExecution : HandCardUIExecution
  {
    [JsonProperty, JsonConverter(typeof(StringEnumConverter))]
    public readonly HandCardCostModifyType ModifyType;

    [JsonProperty]
    public readonly int ChangeCost;

    [JsonConstructor]
    public HandCardCostUIExecution(int sourceCardId, string sourceCardName, int targetCardId, HandCardCostModifyType modifyType, int changeCost)
      : base(sourceCardId, sourceCardName, targetCardId)
    {
      ModifyType = modifyType;
      ChangeCost = changeCost;
    }
  }
}
