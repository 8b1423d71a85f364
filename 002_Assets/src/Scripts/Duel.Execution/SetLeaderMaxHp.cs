using Newtonsoft.Json;

namespace EvtaRel.Duel.Execution {
  public class SetLeaderMaxHp : ExecutionBase {
    [JsonProperty]
    public readonly PlayerNo PlayerNo;
    [JsonProperty]
    public readonly int ResultHp;

    [JsonConstructor]
    public SetLeaderMaxHp(PlayerNo playerNo, int resultHp) {
      this.PlayerNo = playerNo;
      this.ResultHp = resultHp;
    }

    public override void Execute(Duel duel) {
      var leader = duel.GetPlayer(PlayerNo);
      leader.MaxHp = ResultHp;
      leader.SetHp(ResultHp);
    }
  }
}
