/*
 * Empties the front entry of an enhance-mark area condition's target queue. It does this only when
 * the area condition found by id still has the given source id.
 */
using Newtonsoft.Json;


namespace EvtaRel.Duel.Execution {
  public class DequeueEnhanceMarkConditionValue : ExecutionBase {
    [JsonProperty]
    readonly int conditionId;
    [JsonProperty]
    readonly int sourceId;

    public DequeueEnhanceMarkConditionValue(int conditionId, int sourceId) {
      this.conditionId = conditionId;
      this.sourceId = sourceId;
    }
    public override void Execute(Duel duel) {
      AreaCondition ac = duel.Battlefield.FindAreaConditionByConditionId(conditionId);
      // If the SourceId does not match, or the condition is not an EnhanceMarkAreaCondition, the
      // queue is left unchanged.
      if (ac.SourceId == sourceId) {
        EnhanceMarkAreaCondition emac = ac as EnhanceMarkAreaCondition;
        if (emac != null) {
          emac.TargetIdList.Dequeue();
        }
      }
    }
  }
}
