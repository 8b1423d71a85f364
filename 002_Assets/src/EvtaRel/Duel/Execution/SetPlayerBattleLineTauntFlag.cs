/*
 * Marks the given player's battle line with a taunt card id through Player.SetBattleLineTauntFlag.
 */
using Newtonsoft.Json;

namespace EvtaRel.Duel.Execution {
  class SetPlayerBattleLineTauntFlag : ExecutionBase {
    [JsonProperty]
    private readonly PlayerNo playerNo;
    [JsonProperty]
    private readonly int tauntCardId;

    public SetPlayerBattleLineTauntFlag(PlayerNo playerNo, int tauntCardId) {
      this.playerNo = playerNo;
      this.tauntCardId = tauntCardId;
    }

    public override void Execute(Duel duel) {
      var player = duel.GetPlayer(playerNo);
      player.SetBattleLineTauntFlag(tauntCardId);
    }
  }
}
