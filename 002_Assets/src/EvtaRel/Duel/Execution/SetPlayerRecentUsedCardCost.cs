/*
 * Records the cost of the player's most recent card as the RecentUsedCardCost player flag. This
 * goes through the same SetFlag path as SetPlayerFlag.
 */
using Newtonsoft.Json;

namespace EvtaRel.Duel.Execution {
  class SetPlayerRecentUsedCardCost : ExecutionBase {
    [JsonProperty]
    private readonly PlayerNo playerNo;
    [JsonProperty]
    private readonly int resourceCount;

    public SetPlayerRecentUsedCardCost(PlayerNo playerNo, int resourceCount) {
      this.playerNo = playerNo;
      this.resourceCount = resourceCount;
    }

    public override void Execute(Duel duel) {
      var player = duel.GetPlayer(playerNo);
      player.SetFlag(PlayerFlag.RecentUsedCardCost, resourceCount);
    }
  }
}
