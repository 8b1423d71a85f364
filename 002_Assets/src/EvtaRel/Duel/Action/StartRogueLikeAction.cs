/*
 * Starts a roguelike duel from a set of options. Validate rejects null options and otherwise
 * defers to the base check. Process can replace the user player's hand with cards looked up by id
 * in that player's deck. It then returns one SetPlayerCondition execution for each player
 * condition in the options.
 */
using EvtaRel.Duel.Action;
using EvtaRel.Duel.Execution;
using Newtonsoft.Json;
using System.Collections.Generic;

namespace EvtaRel.Duel.Action
{
    public class StartRogueLikeAction : DuelRogueLikeActionBase
    {
        [JsonProperty]
        private RoguelikeDuelOptions roguelikeDuelOptions;

        public StartRogueLikeAction(PlayerNo playerNo, RoguelikeDuelOptions roguelikeDuelOptions) : base(playerNo)
        {
            this.roguelikeDuelOptions = roguelikeDuelOptions;
        }

        public override bool Validate(Duel duel)
        {
            if (roguelikeDuelOptions == null) return false;
            return base.Validate(duel);
        }

        public override List<IExecution> Process(Duel duel)
        {
            List<IExecution> executions = new List<IExecution>();

            // A null Hand leaves the current hand untouched. An empty list clears the hand and
            // adds nothing back.
            if (roguelikeDuelOptions.Hand != null)
            {
                // The hand is rebuilt for duel.UserPlayer, while the conditions below use this
                // action's playerNo.
                var playerDeck = duel.UserPlayer.GetDeck();
                var playerHand = duel.UserPlayer.GetHand();

                playerHand.Clear();
                foreach (var id in roguelikeDuelOptions.Hand)
                {
                    // Each id is looked up in the deck, and the resulting cards are added in list
                    // order.
                    var cardDesc = playerDeck.FindCard(id);
                    playerHand.AddCard(cardDesc);
                }
            }

            // Conditions are not applied here. They are returned as executions, in the order they
            // appear in the options.
            foreach (var c in roguelikeDuelOptions.PlayerConditions)
            {
                executions.Add(new SetPlayerCondition(playerNo, c));
            }
            return executions;
        }
    }
}
