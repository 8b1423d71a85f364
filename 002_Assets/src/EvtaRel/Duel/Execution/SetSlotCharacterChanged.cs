/*
 * Tells the slot holding a given card that its character changed. This is done through
 * Slot.UpdateCharacterChanged.
 */
using Newtonsoft.Json;

namespace EvtaRel.Duel.Execution {
  class SetSlotCharacterChanged : ExecutionBase {
    [JsonProperty]
    private readonly int cardId;

    [JsonConstructor]
    public SetSlotCharacterChanged(int cardId) {
      this.cardId = cardId;
    }

    public override void Execute(Duel duel) {
      var battleField = duel.Battlefield;

      var slot = battleField.FindSlot(cardId);
      // A card found in no slot is ignored.
      if (slot != null) {
        slot.UpdateCharacterChanged();
      }
    }
  }
}
