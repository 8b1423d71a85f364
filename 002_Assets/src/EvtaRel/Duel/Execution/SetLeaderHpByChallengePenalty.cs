/*
 * Sets a player's leader HP to a given value after a challenge penalty.
 */
using Newtonsoft.Json;

namespace EvtaRel.Duel.Execution {
  class SetLeaderHpByChallengePenalty : ExecutionBase {
    [JsonProperty]
    public readonly PlayerNo PlayerNo;
    [JsonProperty]
    public readonly int Hp;
    [JsonProperty]
    public readonly int Penalty;

    [JsonConstructor]
    public SetLeaderHpByChallengePenalty(PlayerNo playerNo, int hp, int penalty) {
      this.PlayerNo = playerNo;
      this.Hp = hp;
      this.Penalty = penalty;
    }

    public override void Execute(Duel duel) {
      var leaderPlayer = duel.GetPlayer(PlayerNo);
      // Only Hp reaches the player. Penalty stays as serialized data and is not subtracted again.
      leaderPlayer.SetHp(Hp);
    }
  }
}
