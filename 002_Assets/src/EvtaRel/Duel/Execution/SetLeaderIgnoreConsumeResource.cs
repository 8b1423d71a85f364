/*
 * Turns the leader's ignore-consume-resource state on or off through
 * Player.SetIgnoreConsumeResource. IsPresentation defaults to true and is serialized but not read
 * by Execute.
 */
using Newtonsoft.Json;

namespace EvtaRel.Duel.Execution {
  class SetLeaderIgnoreConsumeResource : ExecutionBase {
    [JsonProperty]
    public readonly PlayerNo PlayerNo;
    [JsonProperty]
    public readonly bool IgnoreConsumeResource;
    [JsonProperty]
    public readonly bool IsPresentation;

    [JsonConstructor]
    public SetLeaderIgnoreConsumeResource(PlayerNo playerNo, bool ignoreConsumeResource, bool isPresentation = true) {
      this.PlayerNo = playerNo;
      this.IgnoreConsumeResource = ignoreConsumeResource;
      this.IsPresentation = isPresentation;
    }

    public override void Execute(Duel duel) {
      var leaderPlayer = duel.GetPlayer(PlayerNo);
      leaderPlayer.SetIgnoreConsumeResource(IgnoreConsumeResource);
    }
  }
}
