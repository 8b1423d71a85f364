/*
 * Execute changes no duel state. The class carries no data beyond its type.
 */
using Newtonsoft.Json;

namespace EvtaRel.Duel.Execution {
  class ShowOpponentInitialDraw : ExecutionBase {
    [JsonConstructor]
    public ShowOpponentInitialDraw() {
    }
    public override void Execute(Duel duel) { }
  }
}
