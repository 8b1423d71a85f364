/*
 * Carries a card name and an index as serialized data. Execute changes no duel state.
 */
using System;
using Newtonsoft.Json;

namespace EvtaRel.Duel.Execution {
  class ShowTriggerBattleLogByIndex : ExecutionBase {
    [JsonProperty]
    public readonly string CardName;
    [JsonProperty]
    public readonly int Index;

    public ShowTriggerBattleLogByIndex(string cardName, int index) {
      this.CardName = cardName;
      this.Index = index;
    }
    public override void Execute(Duel duel) { }
  }
}
