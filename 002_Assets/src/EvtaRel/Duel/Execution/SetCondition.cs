/*
 * Attaches a condition to one of four holders: a card's character, a slot, a player, or the
 * battlefield's area list. Each execution carries the condition object in serialized form and
 * hands it to that holder's setter or adder during Execute. Only the character variant returns
 * early on a missing slot; the others use their holder directly.
 */
using Newtonsoft.Json;

namespace EvtaRel.Duel.Execution
{
    internal class SetCondition : ExecutionBase
    {
        [JsonProperty] public readonly int TargetCardId;
        [JsonProperty] public readonly Condition Condition;

        [JsonConstructor]
        public SetCondition(int targetCardId, Condition condition)
        {
            this.TargetCardId = targetCardId;
            this.Condition = condition;
        }

        public override void Execute(Duel duel)
        {
            var battlefield = duel.Battlefield;
            var slot = battlefield.FindSlot(this.TargetCardId);
            if (slot == null)
                return;
            var character = slot.GetCharacter();
            // The slot's UpdateCharacterChanged runs before the condition is set on its character.
            slot.UpdateCharacterChanged();
            character.SetConditon(this.Condition);
        }
    }

    internal class SetSlotCondition : ExecutionBase
    {
        /// <summary>
        /// These two fields are public and writable, unlike the readonly fields of the sibling
        /// classes.
        /// </summary>
        [JsonProperty] public SlotEnum SlotEnum;
        [JsonProperty] public SlotCondition SlotCondition;

        [JsonConstructor]
        public SetSlotCondition(SlotEnum slotEnum, SlotCondition slotCondition)
        {
            this.SlotEnum = slotEnum;
            this.SlotCondition = slotCondition;
        }

        public override void Execute(Duel duel)
        {
            var battlefield = duel.Battlefield;
            // GetSlot selects the slot by position, not by card id, so the condition attaches to
            // the place regardless of which card occupies it.
            var slot = battlefield.GetSlot(this.SlotEnum);
            slot.SetSlotCondition(this.SlotCondition);
        }
    }

    internal class SetPlayerCondition : ExecutionBase
    {
        [JsonProperty] public readonly PlayerNo PlayerNo;
        [JsonProperty] public readonly PlayerCondition PlayerCondition;

        [JsonConstructor]
        public SetPlayerCondition(PlayerNo playerNo, PlayerCondition playerCondition)
        {
            this.PlayerNo = playerNo;
            this.PlayerCondition = playerCondition;
        }

        public override void Execute(Duel duel)
        {
            // The player is chosen by PlayerNo, and the condition goes to that player's
            // SetCondition.
            var player = duel.GetPlayer(this.PlayerNo);
            player.SetCondition(this.PlayerCondition);
        }
    }

    internal class SetAreaCondition : ExecutionBase
    {
        [JsonProperty] public readonly AreaCondition Condition;

        [JsonConstructor]
        public SetAreaCondition(AreaCondition condition)
        {
            this.Condition = condition;
        }

        public override void Execute(Duel duel)
        {
            var battlefield = duel.Battlefield;
            // Area conditions go into the battlefield's own collection rather than onto a card or
            // slot, which is why no target id is carried.
            battlefield.AddAreaCondition(this.Condition);
        }
    }
}
