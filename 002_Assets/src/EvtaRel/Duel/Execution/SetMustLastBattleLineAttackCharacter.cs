/*
 * Stores a card name in duel.MustLastBattleLineAttack, replacing any earlier value.
 */
using Newtonsoft.Json;

namespace EvtaRel.Duel.Execution {
  class SetMustLastBattleLineAttackCharacter : ExecutionBase {
    [JsonProperty]
    readonly string cardName;

    [JsonConstructor]
    public SetMustLastBattleLineAttackCharacter(string cardName) {
      this.cardName = cardName;
    }

    public override void Execute(Duel duel) {
      duel.MustLastBattleLineAttack = cardName;
    }
  }
}
