/*
 * Sets the ProcessTurn value of a condition, either on a card's character or among a slot's
 * conditions. The character variant looks up the condition by id and casts it to
 * ProcessTurnCondition. The slot variant walks all of the slot's conditions and updates each one
 * whose ConditionId matches.
 */
using Newtonsoft.Json;

namespace EvtaRel.Duel.Execution
{
    internal class SetConditionProcessTurn : ExecutionBase
    {
        [JsonProperty]
        private readonly int cardId;
        [JsonProperty]
        private readonly int conditionId;
        [JsonProperty]
        private readonly int processTurn;

        [JsonConstructor]
        public SetConditionProcessTurn(int cardId, int conditionId, int processTurn)
        {
            this.cardId = cardId;
            this.conditionId = conditionId;
            this.processTurn = processTurn;
        }

        #region Implementation of IExecution
        public override void Execute(Duel duel)
        {
            var battlefield = duel.Battlefield;
            var slot = battlefield.FindSlot(cardId);
            if (slot == null)
                return;

            var character = slot.GetCharacter();
            // Precondition: conditionId must name a ProcessTurnCondition on this character,
            // because the 'as' cast gives null for any other type or for a missing id.
            var condition = character.FindConditionById(conditionId) as ProcessTurnCondition;
            condition.ProcessTurn = processTurn;
        }
        #endregion
    }

    internal class SetSlotConditionProcessTurn : ExecutionBase
    {
        [JsonProperty]
        private readonly SlotEnum slotEnum;
        [JsonProperty]
        private readonly int conditionId;
        [JsonProperty]
        private readonly int processTurn;

        [JsonConstructor]
        public SetSlotConditionProcessTurn(SlotEnum slotEnum, int conditionId, int processTurn)
        {
            this.slotEnum = slotEnum;
            this.conditionId = conditionId;
            this.processTurn = processTurn;
        }

        public override void Execute(Duel duel)
        {
            var battlefield = duel.Battlefield;
            var slot = battlefield.GetSlot(this.slotEnum);
            // Every matching slot condition is updated, so two with the same id would both take
            // the new value; if none matches, the slot is left unchanged.
            slot.ForeachSlotCondition(slotCondition =>
            {
                if (slotCondition.ConditionId == this.conditionId)
                {
                    slotCondition.ProcessTurn = this.processTurn;
                }
            });
        }
    }
}
