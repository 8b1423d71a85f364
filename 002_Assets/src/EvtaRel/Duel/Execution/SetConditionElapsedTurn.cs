/*
 * Sets the elapsed-turn count of one condition, identified by condition id, on four kinds of
 * holder: a battlefield character, an area condition, a player and a slot. The character and area
 * lookups can come back empty, and then nothing changes. The player and slot variants pass the id
 * and turn straight to the holder's own SetConditionElapsedTurn. The area variant assigns the turn
 * directly to ElapsedTurn.
 */
using Newtonsoft.Json;

namespace EvtaRel.Duel.Execution
{
    internal class SetConditionElapsedTurn : ExecutionBase
    {
        [JsonProperty]
        private readonly int cardId;
        [JsonProperty]
        private readonly int conditionId;
        [JsonProperty]
        private readonly int turn;

        [JsonConstructor]
        public SetConditionElapsedTurn(int cardId, int conditionId, int turn)
        {
            this.cardId = cardId;
            this.conditionId = conditionId;
            this.turn = turn;
        }

        #region Implementation of IExecution
        public override void Execute(Duel duel)
        {
            var battlefield = duel.Battlefield;
            // The card is searched for across the battlefield; a card that is not on the field
            // yields null, and Execute then does nothing.
            var character = battlefield.FindCharacter(this.cardId);
            if (character == null)
                return;

            character.SetConditionElapsedTurn(this.conditionId, this.turn);
        }
        #endregion
    }

    /// <summary>
    /// This is the only class in the file that writes ElapsedTurn itself rather than through a
    /// holder method.
    /// </summary>
    public class SetAreaConditionElapsedTurn : ExecutionBase
    {
        [JsonProperty] private readonly int conditionId;
        [JsonProperty] private readonly int turn;

        [JsonConstructor]
        public SetAreaConditionElapsedTurn(int conditionId, int turn)
        {
            this.conditionId = conditionId;
            this.turn = turn;
        }

        public override void Execute(Duel duel)
        {
            // The lookup is by condition id alone; when it yields null, the turn is not written.
            var condition = duel.Battlefield.FindAreaConditionByConditionId(conditionId);
            if (condition != null)
                condition.ElapsedTurn = turn;
        }
    }

    internal class SetPlayerConditionElapsedTurn : ExecutionBase
    {
        [JsonProperty]
        private readonly PlayerNo playerNo;
        [JsonProperty]
        private readonly int conditionId;
        [JsonProperty]
        private readonly int turn;

        [JsonConstructor]
        public SetPlayerConditionElapsedTurn(PlayerNo playerNo, int conditionId, int turn)
        {
            this.playerNo = playerNo;
            this.conditionId = conditionId;
            this.turn = turn;
        }

        #region Implementation of IExecution
        public override void Execute(Duel duel)
        {
            // PlayerNo is expected to name a player in this duel, because GetPlayer's result is
            // used directly.
            var player = duel.GetPlayer(this.playerNo);
            player.SetConditionElapsedTurn(this.conditionId, this.turn);
        }
        #endregion
    }

    internal class SetSlotConditionElapsedTurn : ExecutionBase
    {
        [JsonProperty]
        private SlotEnum slotEnum;
        [JsonProperty]
        private int conditionId;
        [JsonProperty]
        private int turn;

        [JsonConstructor]
        public SetSlotConditionElapsedTurn(SlotEnum slotEnum, int conditionId, int turn)
        {
            this.slotEnum = slotEnum;
            this.conditionId = conditionId;
            this.turn = turn;
        }

        public override void Execute(Duel duel)
        {
            // The slot is taken by position through GetSlot, so the update applies to the
            // condition with this id in whatever slot sits there.
            var slot = duel.Battlefield.GetSlot(slotEnum);
            slot.SetConditionElapsedTurn(this.conditionId, this.turn);
        }
    }

}
