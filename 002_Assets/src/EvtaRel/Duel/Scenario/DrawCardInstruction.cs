/*
 * Scenario step that draws one card, chosen by name, from the player's library when the library
 * has it and the hand has room.
 */
using System.Collections.Generic;
using EvtaRel.Duel.Action;
using Newtonsoft.Json;

namespace EvtaRel.Duel.Scenario
{
    public class DrawCardInstruction : Instruction
    {
        public DrawCardInstruction()
        {
        }

        [JsonProperty]
        public string Name { get; set; }

        /// <summary>
        /// A null or empty Name fails validation.
        /// </summary>
        public override bool Validate(Duel duel)
        {
            if (string.IsNullOrEmpty(Name))
            {
                return false;
            }

            return true;
        }

        public override List<IDuelAction> Process(Duel duel)
        {
            // When base.Process returns any actions, they are returned in place of the draw.
            List<IDuelAction> actions = base.Process(duel);
            if (actions.Count > 0)
            {
                return actions;
            }
            Player player = duel.GetPlayer(PlayerNo);
            Library library = player.GetLibrary();
            EvtaRel.Duel.Hand hand = player.GetHand();
            CardDesc cardDesc = library.FindCardByName(Name);
            // The draw is queued only when the library finds the name and the hand count is below
            // MaxHandAfterDraw. With a limit of 5, a hand of 5 cards gets nothing and the result
            // is an empty list.
            if( cardDesc != null && hand.Count < hand.MaxHandAfterDraw)
            {
                actions.Add(new DrawCardScript(PlayerNo, Name));
            }
            

            return actions;
        }
    }
}
