/*
 * Sets duel.ResourceTurn to a fixed turn number.
 */
using Newtonsoft.Json;

namespace EvtaRel.Duel.Execution {
  class SetResourceTurn : ExecutionBase {
    [JsonProperty]
    public readonly int Turn;

    [JsonConstructor]
    public SetResourceTurn(int turn) {
      this.Turn = turn;
    }

    public override void Execute(Duel duel) {
      duel.ResourceTurn = Turn;
    }
  }
}
