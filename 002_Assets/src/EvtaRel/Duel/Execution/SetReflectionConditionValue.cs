/*
 * Stores an attacker id and a damage amount in a reflection condition. The condition is found by
 * condition id on a battlefield character found by card id.
 */
using Newtonsoft.Json;

namespace EvtaRel.Duel.Execution {
  public class SetReflectionConditionValue : ExecutionBase {
    [JsonProperty]
    readonly int targetCardId;
    [JsonProperty]
    readonly int conditionId;
    [JsonProperty]
    readonly int? attackerId;
    [JsonProperty]
    readonly int damage;

    public SetReflectionConditionValue(int targetCardId, int conditionId, int? attackerId, int damage) {
      this.targetCardId = targetCardId;
      this.conditionId = conditionId;
      this.attackerId = attackerId;
      this.damage = damage;
    }
    public override void Execute(Duel duel) {
      var character = duel.Battlefield.FindCharacter(targetCardId);
      // A card not on the battlefield ends Execute without changes.
      if (character == null) {
        return;
      }
      var condition = character.FindConditionById(conditionId);
      ReflectionCondition reflectionCondition = condition as ReflectionCondition;
      // If the id matches a condition of another type, nothing is written.
      if (reflectionCondition != null) {
        // attackerId is nullable, and null is written through as is.
        reflectionCondition.AttackerId = attackerId;
        reflectionCondition.SavedDamage = damage;
      }
    }
  }
}
