/*
 * Debug action that plays a named billboard effect on the character in one slot. Validate requires
 * debug use and a character in that slot. Process does not check again; it emits one
 * SetBillboardEffectScript execution for the slot.
 */
using EvtaRel.Duel.Execution;
using System.Collections.Generic;
using Newtonsoft.Json;
using Newtonsoft.Json.Converters;

namespace EvtaRel.Duel.Action
{
    public class DuelActionSetBillboardEffectScript : DuelActionBase
    {
        [JsonProperty(ItemConverterType = typeof(StringEnumConverter))] private readonly SlotEnum slotEnum;
        [JsonProperty] private readonly string effectName;

        public DuelActionSetBillboardEffectScript(PlayerNo playerNo, SlotEnum slotEnum, string effectName) : base(playerNo)
        {
            this.slotEnum = slotEnum;
            this.effectName = effectName;
        }

        public override bool Validate(Duel duel)
        {
            if (!duel.IsDebugUsable)
            {
                return false;
            }

            var battlefield = duel.Battlefield;
            var spawn = battlefield.GetSlot(slotEnum);
            // An empty slot makes the action invalid.
            var character = spawn.GetCharacter();
            if (character == null)
            {
                return false;
            }

            return true;
        }

        public override List<IExecution> Process(Duel duel)
        {
            var executions = new List<IExecution>();
            executions.Add(new SetBillboardEffectScript(slotEnum, effectName));
            return executions;
        }
    }
}
