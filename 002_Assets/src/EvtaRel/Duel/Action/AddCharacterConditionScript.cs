/*
 * Debug-only action that applies a condition to whichever character stands in the given slot. It
 * looks up the slot's character and delegates building the executions to ConditionFactory.
 */
namespace EvtaRel.Duel.Action
{
	using System;
	using System.Collections.Generic;
	using EvtaRel.Data;
	using EvtaRel.Duel.Execution;
	using Newtonsoft.Json;

    public class AddCharacterConditionScript : DuelActionBase
    {
        [JsonProperty]
        private readonly SlotEnum slotEnum;
        [JsonProperty]
        private readonly Condition condition;

        public AddCharacterConditionScript(PlayerNo playerNo, SlotEnum slotEnum, Condition condition)
            : base(playerNo)
        {
            this.slotEnum = slotEnum;
            this.condition = condition;
        }

        public override bool Validate(Duel duel)
        {
            return duel.IsDebugUsable;
        }

        public override List<IExecution> Process(Duel duel)
        {
            var executions = new List<IExecution>();

            // The slot is used only to find the character; the condition is then attached by the
            // character's CardId.
            var slot = duel.Battlefield.GetSlot(slotEnum);
            var target = slot.GetCharacter();

            // The factory can return several executions, so all of them are appended in the order
            // it gives.
            executions.AddRange(ConditionFactory.CreateSetConditionExecution(duel, target.CardId, condition));

            return executions;
        }
    }
}
