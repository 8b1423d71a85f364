/*
 * Sets a player's leader HP to a final value and asks for a match state update. Damage,
 * IsPresentation and IsRecoveryEffect travel as serialized data only.
 */
using Newtonsoft.Json;

namespace EvtaRel.Duel.Execution {
  public class SetLeaderHp : ExecutionBase {
    [JsonProperty]
    public readonly PlayerNo PlayerNo;
    [JsonProperty]
    public readonly int Hp;
    [JsonProperty]
    public readonly int Damage;
    [JsonProperty]
    public readonly bool IsPresentation;
    [JsonProperty]
    public readonly bool IsRecoveryEffect;

    [JsonConstructor]
    public SetLeaderHp(PlayerNo playerNo, int hp, int damage, bool isPresentation, bool isRecoveryEffect) {
      this.PlayerNo = playerNo;
      this.Hp = hp;
      this.Damage = damage;
      this.IsPresentation = isPresentation;
      IsRecoveryEffect = isRecoveryEffect;
    }

    /// <summary>
    /// Shorter overloads fill isPresentation with true and isRecoveryEffect with false unless they
    /// are passed in.
    /// </summary>
    public SetLeaderHp(PlayerNo playerNo, int hp, int damage)
      : this(playerNo, hp, damage, true, false) {
    }

    public SetLeaderHp(PlayerNo playerNo, int hp, int damage, bool isPresentation)
      : this(playerNo, hp, damage, isPresentation, false) {
    }

    public override void Execute(Duel duel) {
      var leaderPlayer = duel.GetPlayer(PlayerNo);
      // Hp is the resulting HP, not a delta. Damage is not subtracted here.
      leaderPlayer.SetHp(Hp);

      // This flag is cleared again by SlotMatch.Execute once matching has been reprocessed.
      duel.NeedMatchStateUpdate = true;
    }
  }
}
