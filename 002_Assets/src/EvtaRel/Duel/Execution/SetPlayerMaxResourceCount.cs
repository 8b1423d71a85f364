/*
 * Sets a player's maximum resource count through Player.SetMaxResourceCount.
 */
using Newtonsoft.Json;

namespace EvtaRel.Duel.Execution {
  class SetPlayerMaxResourceCount : ExecutionBase {
    [JsonProperty]
    public readonly PlayerNo PlayerNo;
    [JsonProperty]
    public readonly int ResourceMaxCount;

    [JsonConstructor]
    public SetPlayerMaxResourceCount(PlayerNo playerNo, int resourceMaxCount) {
      this.PlayerNo = playerNo;
      this.ResourceMaxCount = resourceMaxCount;
    }

    public override void Execute(Duel duel) {
      var resourcePlayer = duel.GetPlayer(PlayerNo);
      resourcePlayer.SetMaxResourceCount(ResourceMaxCount);
    }
  }
}
