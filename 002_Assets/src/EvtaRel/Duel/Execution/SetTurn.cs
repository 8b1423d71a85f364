/*
 * Sets duel.Turn to a fixed turn number.
 */
using Newtonsoft.Json;

namespace EvtaRel.Duel.Execution {
  class SetTurn : ExecutionBase {
    [JsonProperty]
    public readonly int Turn;

    [JsonConstructor]
    public SetTurn(int turn) {
      this.Turn = turn;
    }

    public override void Execute(Duel duel) {
      duel.Turn = Turn;
    }
  }
}
