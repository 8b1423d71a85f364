/*
 * Scenario step that puts one card, chosen by name, into the instruction player's hand.
 */
using System.Collections.Generic;
using EvtaRel.Duel.Action;
using Newtonsoft.Json;

namespace EvtaRel.Duel.Scenario
{
    public class AddCardInstruction : Instruction
    {
        [JsonProperty]
        public string Name { get; set; }

        /// <summary>
        /// A null or empty Name fails validation, so a step without a card name is refused.
        /// </summary>
        public override bool Validate(Duel duel)
        {
            if (string.IsNullOrEmpty(Name))
            {
                return false;
            }

            return true;
        }

        /// <summary>
        /// Does not call base.Process, so the result holds only one AddHandCardScript with a count
        /// of 1.
        /// </summary>
        public override List<IDuelAction> Process(Duel duel)
        {
            
            List<IDuelAction> actions = new List<IDuelAction>();
            actions.Add(new AddHandCardScript(PlayerNo, Name, 1, true));
            return actions;
        }
    }
}
