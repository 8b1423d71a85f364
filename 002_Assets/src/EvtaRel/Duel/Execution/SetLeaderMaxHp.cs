/*
 * Changes a leader's maximum HP and resets the current HP, either to the new maximum or clamped
 * beneath it.
 */
using Newtonsoft.Json;

namespace EvtaRel.Duel.Execution {
  public class SetLeaderMaxHp : ExecutionBase {
    [JsonProperty]
    public readonly PlayerNo PlayerNo;
    [JsonProperty]
    public readonly int ResultHp;
    [JsonProperty]
    public readonly bool KeepHp;

    [JsonConstructor]
    public SetLeaderMaxHp(PlayerNo playerNo, int resultHp) {
      this.PlayerNo = playerNo;
      this.ResultHp = resultHp;
    }

    /// <param name="keepHp">true 면 최대 체력만 바꾸고 현재 체력은 새 최대치를 넘지 않게만 맞춥니다.</param>
    public SetLeaderMaxHp(PlayerNo playerNo, int resultHp, bool keepHp) : this(playerNo, resultHp) {
      // KeepHp stays false when the two-argument constructor is used, and the JSON constructor is
      // that one.
      this.KeepHp = keepHp;
    }

    public override void Execute(Duel duel) {
      var leader = duel.GetPlayer(PlayerNo);
      leader.MaxHp = ResultHp;
      // With ResultHp 20, KeepHp true gives HP 25 → 20 and HP 15 → 15. KeepHp false gives 20 in
      // both cases.
      leader.SetHp(KeepHp ? System.Math.Min(leader.HP, ResultHp) : ResultHp);
    }
  }
}
