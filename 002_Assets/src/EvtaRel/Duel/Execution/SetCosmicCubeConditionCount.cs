/*
 * Writes a shard count into a cosmic cube condition on one battlefield slot. The slot is picked by
 * its SlotEnum and the condition by its id. Nothing is written when the slot has no resource.
 */
using EvtaRel;
using Newtonsoft.Json;

namespace EvtaRel.Duel.Execution {
  class SetCosmicCubeConditionCount : ExecutionBase {
    [JsonProperty]
    public readonly SlotEnum SlotEnum;
    [JsonProperty]
    public readonly int ConditionId;
    [JsonProperty]
    public readonly int Count;
    [JsonProperty]
    public readonly bool IsPresentation;

    [JsonConstructor]
    public SetCosmicCubeConditionCount(SlotEnum slotEnum, int conditionId, int count, bool isPresentation = true) {
      this.SlotEnum = slotEnum;
      this.ConditionId = conditionId;
      this.Count = count;
      // IsPresentation defaults to true and is serialized, but Execute never reads it.
      IsPresentation = isPresentation;
    }

    public override void Execute(Duel duel) {
      var battleField = duel.Battlefield;
      var slot = battleField.GetSlot(SlotEnum);

      // HasResource yields a bool here. The condition lookup and the ShardCount write happen only
      // when it is true.
      var character = slot.HasResource();
      if (character) {
        CosmicCubeCondition cubeCondition = slot.FindConditionById(ConditionId) as CosmicCubeCondition;
        cubeCondition.ShardCount = Count;
      }
    }
  }
}
