/*
 * Overwrites the Count of a player-held StackCosmicExplosionCondition. The condition is found by
 * condition id on the given player.
 */
using Newtonsoft.Json;

namespace EvtaRel.Duel.Execution {
  public class SetStackCosmicExplosionValue : ExecutionBase {
    [JsonProperty]
    public readonly PlayerNo PlayerNo;
    [JsonProperty]
    public readonly int ConditionId;
    [JsonProperty]
    public readonly int Value;

    [JsonConstructor]
    public SetStackCosmicExplosionValue(PlayerNo playerNo, int conditionId, int value) {
      this.PlayerNo = playerNo;
      this.ConditionId = conditionId;
      this.Value = value;
    }

    public override void Execute(Duel duel) {
      var player = duel.GetPlayer(PlayerNo);
      var playerCondition = player.FindConditionById(ConditionId);
      StackCosmicExplosionCondition stackCosmicExplosionCondition = playerCondition as StackCosmicExplosionCondition;
      // A condition id that matches no condition, or a condition of another type, leaves the
      // player unchanged.
      if (stackCosmicExplosionCondition != null) {
        stackCosmicExplosionCondition.Count = Value;
      }
    }
  }
}
