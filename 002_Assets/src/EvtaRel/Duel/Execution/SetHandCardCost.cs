/*
 * Sets the cost of a card found by id and records a hand-card UI execution on it. PlayerNo is
 * serialized but not used to find the card.
 */
using Newtonsoft.Json;

namespace EvtaRel.Duel.Execution {
  class SetHandCardCost : ExecutionBase {
    [JsonProperty]
    public readonly PlayerNo PlayerNo;
    [JsonProperty]
    public readonly int CardId;
    [JsonProperty]
    public readonly int Cost;
    [JsonProperty]
    public readonly HandCardUIExecution HandCardUIExecution;

    [JsonConstructor]
    public SetHandCardCost(PlayerNo playerNo, int cardId, int cost, HandCardUIExecution handCardUIExecution) {
      this.PlayerNo = playerNo;
      this.CardId = cardId;
      this.Cost = cost;
      HandCardUIExecution = handCardUIExecution;
    }

    public override void Execute(Duel duel) {
      var cardDesc = duel.FindCardDesc(CardId);
      // An unknown card id changes nothing. The UI execution is then not recorded either.
      if (cardDesc != null) {
        cardDesc.CardCost = Cost;
        // Each run adds one more entry to HandCardUIExecutions, so repeated runs add the same
        // value again.
        cardDesc.HandCardUIExecutions.Add(HandCardUIExecution);
      }
    }
  }
}
