/*
 * Moves the duel to a new Phase. Only Phase is applied; PlayerNo and Delay are serialized but not
 * read by Execute.
 */
using Newtonsoft.Json;
using Newtonsoft.Json.Converters;

namespace EvtaRel.Duel.Execution {
  class SetPhase : ExecutionBase {
    [JsonProperty]
    public readonly PlayerNo PlayerNo;
    /// <summary>
    /// The phase is written to JSON as its enum name rather than its number.
    /// </summary>
    [JsonProperty]
    [JsonConverter(typeof(StringEnumConverter))]
    public readonly Phase Phase;
    [JsonProperty]
    public readonly float Delay;

    [JsonConstructor]
    public SetPhase(PlayerNo playerNo, Phase phase, float delay = 0.0f) {
      this.PlayerNo = playerNo;
      this.Phase = phase;
      this.Delay = delay;
    }

    public override void Execute(Duel duel) {
      duel.Phase = Phase;
    }
  }
}
