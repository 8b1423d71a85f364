/*
 * Debug action that places damage-over-time floor conditions on the listed slots, attributed to
 * the acting player's leader. Validate requires debug use and an AI for the acting player. Process
 * creates one condition per slot, each with its own registered condition id. After setting each
 * condition it emits that condition's own add-time executions.
 */
using EvtaRel.Duel.Execution;
using System.Collections.Generic;
using Newtonsoft.Json;
using Newtonsoft.Json.Converters;

namespace EvtaRel.Duel.Action
{
    public class SetDamageSlotConditionScript : DuelActionBase
    {
        [JsonProperty(ItemConverterType = typeof(StringEnumConverter))] public readonly List<SlotEnum> slotEnums;
        /// <summary>
        /// These public fields carry no JsonProperty, but Json.NET serializes public fields by
        /// default. A null duration is passed to the condition unchanged.
        /// </summary>
        public readonly int? duration;
        public readonly int damage;
        public readonly SlotFloorEffect slotFloorEffect;

        public SetDamageSlotConditionScript(PlayerNo playerNo, List<SlotEnum> slotEnums, int? duration, int damage, SlotFloorEffect slotFloorEffect) : base(playerNo)
        {
            this.slotEnums = slotEnums;
            this.duration = duration;
            this.damage = damage;
            this.slotFloorEffect = slotFloorEffect;
        }

        public override bool Validate(Duel duel)
        {
            if (!duel.IsDebugUsable)
            {
                return false;
            }

            var ai = duel.GetAIPlayer(playerNo);
            if (ai == null)
            {
                return false;
            }

            return true;
        }

        public override List<IExecution> Process(Duel duel)
        {
            var executions = new List<IExecution>();

            foreach (var slotEnum in slotEnums)
            {
                // Each slot gets a new id, so three slots register three condition ids, each one
                // before the condition that carries it.
                int condId = duel.GetNextConditionId();
                executions.Add(new RegisterConditionId(condId));

                int causeId = Duel.GetLeaderId(playerNo);
                DamageOverTimeSlotCondition damageOverTimeSlotCondition = new DamageOverTimeSlotCondition(causeId, condId, duration, damage, slotFloorEffect);
                executions.Add(new SetSlotCondition(slotEnum, damageOverTimeSlotCondition));
                executions.AddRange(damageOverTimeSlotCondition.ProcessAddCondition(duel, slotEnum));
            }
            return executions;
        }
    }
}
