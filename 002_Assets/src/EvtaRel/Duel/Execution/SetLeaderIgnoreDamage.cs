/*
 * Turns the leader's ignore-damage state on or off through Player.SetIgnoreDamage. IsPresentation
 * defaults to true and is only serialized.
 */
using Newtonsoft.Json;

namespace EvtaRel.Duel.Execution {
  class SetLeaderIgnoreDamage : ExecutionBase {
    [JsonProperty]
    public readonly PlayerNo PlayerNo;
    [JsonProperty]
    public readonly bool IgnoreDamage;
    [JsonProperty]
    public readonly bool IsPresentation;

    [JsonConstructor]
    public SetLeaderIgnoreDamage(PlayerNo playerNo, bool ignoreDamage, bool isPresentation = true) {
      this.PlayerNo = playerNo;
      this.IgnoreDamage = ignoreDamage;
      this.IsPresentation = isPresentation;
    }

    public override void Execute(Duel duel) {
      var leaderPlayer = duel.GetPlayer(PlayerNo);
      leaderPlayer.SetIgnoreDamage(IgnoreDamage);
    }
  }
}
