/*
 * Carries a player number and an on/off state for hiding leader HP. Execute changes no duel state.
 */
using Newtonsoft.Json;

namespace EvtaRel.Duel.Execution {
  class SetLeaderHideHp : ExecutionBase {
    [JsonProperty]
    public readonly PlayerNo PlayerNo;
    [JsonProperty]
    public readonly bool Active;

    [JsonConstructor]
    public SetLeaderHideHp(PlayerNo playerNo, bool active) {
      this.PlayerNo = playerNo;
      this.Active = active;
    }

    public override void Execute(Duel duel) {
    }
  }
}
