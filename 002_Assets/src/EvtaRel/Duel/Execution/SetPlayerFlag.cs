/*
 * Sets one player flag to an int value on the chosen player.
 */
using Newtonsoft.Json;

namespace EvtaRel.Duel.Execution {
  class SetPlayerFlag : ExecutionBase {
    [JsonProperty]
    private readonly PlayerNo PlayerNo;
    [JsonProperty]
    private readonly PlayerFlag Flag;
    [JsonProperty]
    private readonly int Value;

    /// <summary>
    /// Value defaults to -1 when the caller passes only the flag.
    /// </summary>
    public SetPlayerFlag(PlayerNo playerNo, PlayerFlag flag, int value = -1) {
      this.PlayerNo = playerNo;
      this.Flag = flag;
      this.Value = value;
    }

    public override void Execute(Duel duel) {
      var player = duel.GetPlayer(PlayerNo);
      player.SetFlag(Flag, Value);
    }
  }
}
