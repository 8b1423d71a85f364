/*
 * Execute changes no duel state. The class carries no data beyond its type.
 */
using Newtonsoft.Json;

namespace EvtaRel.Duel.Execution {
  class ShowOpponentLeader : ExecutionBase {
    [JsonConstructor]
    public ShowOpponentLeader() {
    }
    public override void Execute(Duel duel) { }
  }
}
