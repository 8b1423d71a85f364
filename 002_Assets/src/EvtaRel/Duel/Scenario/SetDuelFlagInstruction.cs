/*
 * Scenario step that sets each listed duel flag to the same Value by queuing one SetDuelFlagScript
 * per flag.
 */
using System.Collections.Generic;
using EvtaRel.Duel.Action;
using EvtaRel.Duel.Execution;
using Newtonsoft.Json;

namespace EvtaRel.Duel.Scenario
{
    public class SetDuelFlagInstruction : Instruction
    {
        public SetDuelFlagInstruction()
        {
        }

        /// <summary>
        /// Flag names come from JSON as strings through StringEnumConverter.
        /// </summary>
        [JsonProperty(ItemConverterType = typeof(Newtonsoft.Json.Converters.StringEnumConverter))]
        public List<DuelFlag> Flags { get; set; }

        [JsonProperty]
        public bool Value { get; set; }

        public override bool Validate(Duel duel)
        {
            // Only a null list fails validation. An empty list passes and produces no actions.
            if(Flags == null)
            {
                return false;
            }

            return true;
        }

        public override List<IDuelAction> Process(Duel duel)
        {
            List<IDuelAction> actions = new List<IDuelAction>();
            // Actions follow the list order, so a duplicated flag produces a duplicated action.
            foreach(var flag in Flags)
            {
                actions.Add(new SetDuelFlagScript(PlayerNo, flag, Value));
            }

            return actions;
        }
    }
}
