/*
 * Stores a fixed DateTime as the duel's timer start time. The value is serialized with the
 * execution and copied in on Execute.
 */
using System;
using Newtonsoft.Json;

namespace EvtaRel.Duel.Execution {
  class SetDuelTimerStartTime : ExecutionBase {
    [JsonProperty]
    readonly DateTime duelStartTime;

    [JsonConstructor]
    public SetDuelTimerStartTime(DateTime duelStartTime) {
      this.duelStartTime = duelStartTime;
    }

    public override void Execute(Duel duel) {
      duel.DuelTimerStartTime = duelStartTime;
    }
  }
}
