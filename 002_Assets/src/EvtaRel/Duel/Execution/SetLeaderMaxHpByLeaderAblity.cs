/*
 * Sets a leader's maximum HP from a leader ability and refills the current HP to that maximum.
 */
using Newtonsoft.Json;

namespace EvtaRel.Duel.Execution {
  public class SetLeaderMaxHpByLeaderAblity : ExecutionBase {
    [JsonProperty]
    public readonly PlayerNo PlayerNo;
    [JsonProperty]
    public readonly int ResultHp;
    [JsonProperty]
    public readonly string LeaderName;
    [JsonProperty]
    public readonly int AdditionalHp;

    [JsonConstructor]
    public SetLeaderMaxHpByLeaderAblity(PlayerNo playerNo, int resultHp, string leaderName, int additionalHp) {
      this.PlayerNo = playerNo;
      this.ResultHp = resultHp;
      this.LeaderName = leaderName;
      this.AdditionalHp = additionalHp;
    }

    public override void Execute(Duel duel) {
      var leader = duel.GetPlayer(PlayerNo);
      leader.MaxHp = ResultHp;
      // LeaderName and AdditionalHp are serialized but not read. ResultHp alone decides both max
      // and current HP.
      leader.SetHp(ResultHp);
    }
  }
}
