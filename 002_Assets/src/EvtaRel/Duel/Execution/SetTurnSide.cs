/*
 * Hands the turn to the given player. It also clears the duel's record of the last used event
 * card.
 */
using Newtonsoft.Json;

namespace EvtaRel.Duel.Execution {
  class SetTurnSide : ExecutionBase {
    [JsonProperty]
    public readonly PlayerNo PlayerNo;

    public SetTurnSide(PlayerNo playerNo) {
      this.PlayerNo = playerNo;
    }

    public override void Execute(Duel duel) {
      duel.TurnSide = PlayerNo;
      // Clearing this keeps the previous side's event card from carrying into the new turn's
      // state.
      duel.LastUsedEventCardInfo = null;

    }
  }
}
